/*
 * Renders a creature whose mesh uses two material slots: body in slot 0 and face in slot 1. Both
 * come from one mood material and are told apart by the shader's _IsBody float. SetMood and
 * SetLiteMood swap in fresh copies of the mood's material and animator override controller.
 * LateUpdate pushes the face frame number every frame, and the remaining methods set outline,
 * transparency and tint on the materials.
 */
using UnityEngine;

public class RalratecRenderer : MonoBehaviour
{
    /// <summary>
    /// Shader property IDs, filled in Awake so the per-frame face update avoids a string lookup.
    /// </summary>
    int
        PROPERTY_ID_FACE_FRAME,
        PROPERTY_ID_IS_BODY;

    [SerializeField]
    public Animator animator;
    
    [SerializeField]
    private MoodMaterialMap _materialMap;

    [SerializeField]
    private RalratecAnimatorControllerMap _controllerMap;

    [Range(0f, 14f)]
    public float FaceFrameNumber;

    [SerializeField]
    private Renderer _renderer;

    private Material _faceMaterial;
    private Material _bodyMaterial;
    private Color _color;

    private void Awake()
    {
        PROPERTY_ID_FACE_FRAME = Shader.PropertyToID("_FaceFrame");
        PROPERTY_ID_IS_BODY = Shader.PropertyToID("_IsBody");

        // Renderer.materials yields per-renderer instances. Slot 1 must exist and is marked as the
        // face, and the array is written back.
        Material[] materials = _renderer.materials;
        _faceMaterial = materials[1];
        _faceMaterial.SetFloat(PROPERTY_ID_IS_BODY, 0);
        _renderer.materials = materials;
        // Base tint color; SetTint(bool) reuses its RGB and only changes alpha.
        _color = new Color(0.043f, 0.14f, 0.76f, 0f);
    }

    public void SetMood(Mood mood)
    {
        Material material;
        if (_materialMap.TryGetMaterial(mood, out material))
        {
            // Separate instances keep body and face settings apart and leave the shared mood
            // material untouched.
            _bodyMaterial = GameObject.Instantiate(material) as Material;
            _bodyMaterial.SetFloat(PROPERTY_ID_IS_BODY, 1f);
            _faceMaterial = GameObject.Instantiate(material) as Material;
            _faceMaterial.SetFloat(PROPERTY_ID_IS_BODY, 0);
            Material[] materials = _renderer.materials;
            materials[0] = _bodyMaterial;
            materials[1] = _faceMaterial;
            _renderer.materials = materials;
        }

        AnimatorOverrideController controller;
        // Each renderer gets its own copy of the override controller.
        controller = _controllerMap.GetAnimatorOverrideController(mood);
        
        if (controller != null)
        {
            animator.runtimeAnimatorController = GameObject.Instantiate(controller) as AnimatorOverrideController;
        }
        else
        {
            Debug.LogWarning("Warning: Override controller returned null " +mood.ToString());
        }
    }

    /// <summary>
    /// Works like SetMood, except the material comes from the map's lite entry.
    /// </summary>
    public void SetLiteMood(Mood mood)
    {
        Material material;
        if (_materialMap.TryGetLiteMaterial(mood, out material))
        {
            _bodyMaterial = GameObject.Instantiate(material) as Material;
            _bodyMaterial.SetFloat(PROPERTY_ID_IS_BODY, 1);
            _faceMaterial = GameObject.Instantiate(material) as Material;
            _faceMaterial.SetFloat(PROPERTY_ID_IS_BODY, 0);
            Material[] materials = _renderer.materials;
            materials[0] = _bodyMaterial;
            materials[1] = _faceMaterial;
            _renderer.materials = materials;
        }

        AnimatorOverrideController controller;
        controller = _controllerMap.GetAnimatorOverrideController(mood);

        if (controller != null)
        {
            animator.runtimeAnimatorController = GameObject.Instantiate(controller) as AnimatorOverrideController;
        }
        else
        {
            Debug.LogWarning("Warning: Override controller returned null " + mood.ToString());
        }
    }

    private void LateUpdate()
    {
        // Runs after animation each frame, so an animated FaceFrameNumber (0–14 in the inspector)
        // reaches the face shader.
        _faceMaterial.SetFloat(PROPERTY_ID_FACE_FRAME, FaceFrameNumber);
    }

    public void ShowOutline()
    {
        // _bodyMaterial is set only by SetMood or SetLiteMood, so one of them must run before the
        // outline is shown or hidden.
        _bodyMaterial.SetFloat("_OutlineAmount", 0.03f);
    }

    public void HideOutline()
    {
        _bodyMaterial.SetFloat("_OutlineAmount", 0f);
    }

    public void SetTransparency(float i_value)
    {
        Material[] materials = _renderer.materials;
        for (int i = 0; i < materials.Length; ++i)
        {
            // Materials whose shader lacks _Transparency are left unchanged.
            if (materials[i].HasProperty("_Transparency"))
            {
                materials[i].SetFloat("_Transparency", i_value);
            }
        }
    }


    public void SetTint(bool tint)
    {
        Material[] materials = _renderer.materials;

        for (int i = 0; i < materials.Length; ++i)
        {
            if (tint)
            {
                Color color = _color;
                // Tint on is alpha 0.3 and tint off is alpha 0, both on the same base color and
                // applied to every material slot.
                color.a = 0.3f;
                materials[i].SetColor("_Tint", color);
            }
            else
            {
                Color color = _color;
                color.a = 0f;
                materials[i].SetColor("_Tint", color);
            }
        }
    }

    public void SetTint(Color color)
    {
        Material[] materials = _renderer.materials;

        for (int i = 0; i < materials.Length; ++i)
        {
            // Sets the given color, alpha included, on every material slot.
            materials[i].SetColor("_Tint", color);
        }
    }
}
