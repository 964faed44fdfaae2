// Stand-in for the OutlineFx outline effect component: holds its colour; draws nothing.
using UnityEngine;

namespace OutlineFx
{
    public class OutlineFx : MonoBehaviour
    {
        public Color Color;
    }
}
