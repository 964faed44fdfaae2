/*
 * Pushes outline width, color and alpha onto a material's shader properties through write-only
 * setters. Awake resolves the material first. It falls back to the object's SpriteRenderer, or to
 * a per-instance copy of a UI Image's material, and then caches the shader property IDs. If no
 * material is found, or the material lacks the width property, the component logs an error and
 * removes itself. While the material is null, the setters do nothing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class AllIn1OutlineProperty : MonoBehaviour
{   
    [SerializeField] private string numericPropertyName = "_OutlinePixelWidth";
    [SerializeField] private string outlineColorPropertyName = "_OutlineColor";
    [SerializeField] private string outlineAlphaPropertyName = "_OutlineAlpha";
    [SerializeField] private float modulo = 1;

    [Space]
    [SerializeField] private bool applyModulo = false;
    [Space]
    [SerializeField, Header("If missing will search object Sprite Renderer or UI Image")]  private Material mat;

    /// <summary>
    /// These IDs keep their default 0 until Awake resolves them from the configured property names.
    /// </summary>
    private int propertyShaderID;
    private int colorPropertyShaderID;
    private int alphaPropertyShaderID;

    public int PixelWidth
    {
        set
        {
            if (mat != null)
            {
                mat.SetInt(propertyShaderID, value);
            }
        }
    }

    public Color OutlineColor
    {
        set
        {
            if (mat != null)
            {
                mat.SetColor(colorPropertyShaderID, value);
            }
        }
    }

    public float OutlineAlpha
    {
        set
        {
            if (mat != null)
            {
                mat.SetFloat(alphaPropertyShaderID, value);
            }
        }
    }


    public void Awake()
    {
        if(mat == null)
        {
            var sr = GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                // Renderer.material hands back an instance owned by this renderer, so outline
                // changes do not reach other sprites that share the asset.
                mat = sr.material;
            }
            else
            {
                var image = GetComponent<UnityEngine.UI.Image>();

                if(image != null && image.material != null)
                {
                    // An Image's material is the shared asset, so a copy is made and assigned
                    // back. Outline changes then affect only this image.
                    mat = new Material(image.material);
                    image.material = mat;
                }
            }
        }

        if (mat == null)
        {
            DestroyComponentAndLogError(gameObject.name + " has no valid Material, deleting All1TextureOffsetOverTIme component");
            return;
        }

        // Only the width property is checked here; the color and alpha IDs are cached without a
        // check of their own.
        if (mat.HasProperty(numericPropertyName))
        {
            propertyShaderID = Shader.PropertyToID(numericPropertyName);
            colorPropertyShaderID = Shader.PropertyToID(outlineColorPropertyName);
            alphaPropertyShaderID = Shader.PropertyToID(outlineAlphaPropertyName);
        }
        else
        {
            DestroyComponentAndLogError(gameObject.name + "'s Material doesn't have a " + numericPropertyName + " property");
        }
    }

    void DestroyComponentAndLogError(string logError)
    {
        Debug.LogError(logError);
        // Destroy(this) removes only this component, not the GameObject, and the removal takes
        // effect at the end of the frame.
        Destroy(this);
    }
}
