/*
 * Hides or shows the UI layer in the attached camera's culling mask, with _isOff recording which
 * state was applied last so OnDevCullingUI flips it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// 레이어 기반으로 Camera의 observeWorld layer mask 제어
/// </summary>
public class UICameraControl : MonoBehaviour {
    private Camera _camera;
    private bool _isOff;

    private void Awake() {
	    _camera = GetComponent<Camera>();
    }

    private void OnDestroy() {
    }

    private void AddLayerOnCullingMask(string layerName) {
	    // NameToLayer gives a layer index; Unity's built-in UI layer 5 maps to bit 32.
	    _camera.cullingMask |= 1 << LayerMask.NameToLayer(layerName);
	    _isOff = false;
    }

    private void RemoveLayerOnCullingMask(string layerName) {
	    _camera.cullingMask &= ~(1 << LayerMask.NameToLayer(layerName));
	    _isOff = true;
    }

    private void OnDevCullingUI(InputAction.CallbackContext context) {
	    if (_isOff) {
		    AddLayerOnCullingMask("UI");
	    }
	    else {
		    RemoveLayerOnCullingMask("UI");
	    }
    }
}
