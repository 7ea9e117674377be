// Stand-in for the Unity packages the game uses: the Input System's PlayerInput, URP's renderer
// features, TextMeshPro, and Starter Assets' first-person controller and inputs.
using UnityEngine;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset
    {
        public bool enabled { get; private set; } = true;
        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
    }

    public class PlayerInput : Behaviour
    {
        public InputActionAsset actions { get; } = new InputActionAsset();
    }
}

namespace UnityEngine.InputSystem.Layouts
{
    public class InputControlLayout { }
}

namespace UnityEngine.Rendering.Universal
{
    public class ScriptableRendererFeature : ScriptableObject
    {
        public bool isActive { get; private set; } = true;
        public void SetActive(bool active) => isActive = active;
    }
}

namespace TMPro
{
    public static class ShaderUtilities
    {
        public static readonly int ID_GlowColor = Shader.PropertyToID("_GlowColor");
    }

    public class TMP_Text : UnityEngine.UI.Graphic
    {
        private Material material;
        public string text = "";

        /// <summary>A per-instance copy of the font material.</summary>
        public Material fontMaterial => material ??= new Material();
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }
}

namespace StarterAssets
{
    public class StarterAssetsInputs : MonoBehaviour
    {
        public Vector2 move;
        public bool sprint;
        public bool crouch;
    }

    /// <summary>Moves its CharacterController by the inputs, at SprintSpeed while sprint is held.</summary>
    public class FirstPersonController : MonoBehaviour
    {
        public float MoveSpeed = 4f;
        public float SprintSpeed = 6f;
        public GameObject CinemachineCameraTarget;

        private CharacterController _controller;
        private StarterAssetsInputs _input;

        private void Start()
        {
            _controller = GetComponent<CharacterController>();
            _input = GetComponent<StarterAssetsInputs>();
        }

        private void Update()
        {
            Vector3 direction = transform.right * _input.move.x + transform.forward * _input.move.y;
            // Moves only on the flat input: there is no gravity, jumping, speed ramp or camera
            // look, all of which the Starter Assets controller applies.
            _controller.Move(direction.normalized * (_input.sprint ? SprintSpeed : MoveSpeed) * Time.deltaTime);
        }
    }
}
