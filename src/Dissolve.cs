using UnityEngine;

public class Dissolve : MonoBehaviour {

    [SerializeField]
    MeshRenderer meshRenderer;
    int sliceAmountID;

    public float time = 1;
    public bool dissolving { get; set; }

    float value;
    float speed;

    /// <summary>
    /// A property block changes this renderer's value without making a new material instance.
    /// </summary>
    MaterialPropertyBlock mpb;

    void Awake() {
        sliceAmountID = Shader.PropertyToID("_SliceAmount");
        mpb = new MaterialPropertyBlock();
        SetDissolveValue(0);

        // Read only once, here. time 0.5 gives 2 per second, and changes to time after Awake are
        // ignored.
        speed = 1 / time;
    }

    public void Reset() {
        dissolving = false;
        value = 0;
        SetDissolveValue(0);
    }
    
    void Update() {
        // Advances from 0 toward 1 and stops by itself when it reaches 1.
        if (dissolving) {
            value += Time.deltaTime * speed;
            if (value >= 1) {
                dissolving = false;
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
