/*
 * Drives a dissolve effect by writing a value from 0 to 1 into the renderer's _SliceAmount shader
 * property through a property block. Setting dissolving to true starts it, and Reset returns it to
 * 0.
 */
using UnityEngine;

public class Dissolve : MonoBehaviour {

    [SerializeField]
    MeshRenderer meshRenderer;
    int sliceAmountID;

    public float time = 1;
    public bool dissolving { get; set; }

    float value;

    MaterialPropertyBlock mpb;

    void Awake() {
        sliceAmountID = Shader.PropertyToID("_SliceAmount");
        mpb = new MaterialPropertyBlock();
        SetDissolveValue(0);
    }

    public void Reset() {
        dissolving = false;
        value = 0;
        SetDissolveValue(0);
    }
    
    void Update() {
        // Advances from 0 toward 1 over time seconds, read each frame, and stops by itself at 1.
        if (dissolving) {
            // With time = 2, each second adds 0.5, so the dissolve completes after two seconds.
            value += Time.deltaTime / time;
            if (value >= 1) {
                dissolving = false;
                SetDissolveValue(1);
                return;
            }
            SetDissolveValue(value);
        }
    }

    void SetDissolveValue(float value) {
        mpb.SetFloat(sliceAmountID, value);
        meshRenderer.SetPropertyBlock(mpb);
    }
}
