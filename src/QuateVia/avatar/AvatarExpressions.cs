/*
 * Shows a happiness value from -1 to 1 on a head mesh through two blend shapes and lets it fade
 * back toward zero. Each set of Happiness clamps the value and rewrites the weights.
 * HoldExpressionFor counts down in seconds and pauses the fade while it stays above zero.
 */
#pragma warning disable 0108
#pragma warning disable 0109

using UnityEngine;
using Candlelight;

namespace QuateVia.avatar {
	public class AvatarExpressions : MonoBehaviour {
		
		[SerializeField]
		[PropertyBackingField("Happiness", typeof(RangeAttribute), -1.0f, 1.0f)]
		float _happiness;
		
		public float HoldExpressionFor { get; set; }
		public float Happiness {
			get {
				return _happiness;
			}
			set {
				_happiness = Mathf.Clamp(value, -1.0f, 1.0f);
				UpdateSkin();
			}
		}
		
		[SerializeField]
		SkinnedMeshRenderer skin;
		
		public void Start() {
			if (skin == null) {
				GameObject head = transform.FindTransformInChildren("HeadModel").gameObject;
				skin = head.GetComponent<SkinnedMeshRenderer>();
			}
			
			UpdateSkin();
		}
		
		private void UpdateSkin() {
			if (skin != null) {
				// Negative values drive shape 3 and positive values drive shape 2, scaled to
				// 0..100. For example, -0.5 gives shape 3 a weight of 50 and shape 2 a weight of
				// zero.
				skin.SetBlendShapeWeight(3, _happiness < 0 ? -_happiness * 100 : 0);
				skin.SetBlendShapeWeight(2, _happiness > 0 ? _happiness * 100 : 0);
			}
		}
		
		public void Update() {
			if (HoldExpressionFor > 0) {
				HoldExpressionFor -= Time.deltaTime;
			} else {
				if (Happiness > 0) {
					// Positive values fade at 0.15 per second, so 1 reaches zero in about 6.7
					// seconds. Negative values recover at 0.4 per second, so -1 reaches zero in
					// 2.5 seconds.
					Happiness -= Time.deltaTime * 0.15f;
					if (Happiness < 0) { Happiness = 0; }
				}
				
				if (Happiness < 0) {
					Happiness += Time.deltaTime * 0.4f;
					if (Happiness > 0) { Happiness = 0; }
				}
			}
			
		}
	}
}
