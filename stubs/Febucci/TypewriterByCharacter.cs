// Stand-in for Text Animator's typewriter (Febucci.UI.TypewriterByCharacter): shows the text a character at a time over frames; SkipTypewriter shows it all.
using UnityEngine;

namespace Febucci.UI.Core
{
    public abstract class TypewriterCore : MonoBehaviour
    {
        // Characters shown per second.
        public float charactersPerSecond = 30f;
        bool isShowingText;
        int visibleCharacters;
        float shown;

        protected abstract int TextLength { get; }

        public void StartShowingText(bool restart = false)
        {
            if (restart) { shown = 0f; visibleCharacters = 0; }
            isShowingText = true;
        }

        public void SkipTypewriter()
        {
            visibleCharacters = TextLength;
            isShowingText = false;
        }

        void Update()
        {
            if (!isShowingText) return;
            shown += Time.deltaTime * charactersPerSecond;
            visibleCharacters = Mathf.Min(TextLength, (int)shown);
            if (visibleCharacters >= TextLength) isShowingText = false;
        }
    }
}

namespace Febucci.UI
{
    public class TypewriterByCharacter : Core.TypewriterCore
    {
        protected override int TextLength => GetComponent<TMPro.TMP_Text>()?.text?.Length ?? 0;
    }
}
