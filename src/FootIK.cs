using UnityEngine;

public class FootIK : MonoBehaviour {

	public LayerMask rayMask;
	public float legDistance = 0.4f, extraDistance = 0.4f, heightThreshold = 0.1f, footOffset = 0.16f;
	private Animator anim;
	private Vector3 defCenter;
	private float defHeight;
	private float lIKh, rIKh;
	private bool lHit, rHit, useLIK, useRIK;
	private Vector3 lTan, rTan, lNrm, rNrm;
	private CapsuleCollider mainCollider;

	void Start () {
		anim = GetComponent<Animator>();
		mainCollider = GetComponent<CapsuleCollider>();

		defCenter = mainCollider.center;
		defHeight = mainCollider.height;
	}

	/// <summary>
	/// Both rays must run before the heights are read; a foot without a hit falls back to its
	/// animated bone height.
	/// </summary>
	void OnAnimatorIK(int layer) {
		RayCastLeg(AvatarIKGoal.LeftFoot);
		RayCastLeg(AvatarIKGoal.RightFoot);

		// get the pivot feet positions
		Transform leftft = anim.GetBoneTransform(HumanBodyBones.LeftFoot);
		Transform rightft = anim.GetBoneTransform(HumanBodyBones.RightFoot);

		
		// if the ray cast passed above, then they should have changed. 
		if (!lHit)
			lIKh = leftft.position.y;
		if (!rHit)
			rIKh = rightft.position.y;

		if (lHit || rHit) {
			float largerHeight = lIKh > rIKh ? rIKh : lIKh;

			float smallerHeight = lIKh < rIKh ? rIKh : lIKh;
			float dividingPivot = smallerHeight - largerHeight;
		}

		// if they are above the threshold for the model.

		useLIK = lHit && lIKh + heightThreshold > leftft.position.y;
		useRIK = rHit && rIKh + heightThreshold > rightft.position.y;
		SetFootRotation(lHit, lTan, lNrm, AvatarIKGoal.LeftFoot);
		SetFootRotation(rHit, rTan, rNrm, AvatarIKGoal.RightFoot);
		SetFootPosition(useLIK, AvatarIKGoal.LeftFoot, leftft.position, lIKh);
		SetFootPosition(useRIK, AvatarIKGoal.RightFoot, rightft.position, rIKh);
	}

	private void RayCastLeg(AvatarIKGoal ag) {
		// according to documentation, hand goal should be ignored. 
		if (ag == AvatarIKGoal.LeftHand || ag == AvatarIKGoal.RightHand)
			return;
		
		// raycasts the position of the foot, to align it as close to the surface as possible. 
		bool hit = false;
		RaycastHit hitInfo;
		Transform ft = anim.GetBoneTransform(ag == AvatarIKGoal.LeftFoot ? HumanBodyBones.LeftFoot : HumanBodyBones.RightFoot);
		Vector3 pos = ft.position;
		// The ray starts legDistance above the foot's rest height and reaches extraDistance below
		// it, 0.8 units in all with the defaults.
		pos.y = transform.position.y + ft.localPosition.y + legDistance;
		
		if (Physics.Raycast(pos, Vector3.down, out hitInfo, legDistance + extraDistance, rayMask.value)) {

			hit = true;
			if (ag == AvatarIKGoal.LeftFoot ) {
				lHit = true;
				lIKh = hitInfo.point.y;
				// Crossing the ground normal with the character's left axis gives a forward vector
				// along the slope, used as the look direction.
				lTan = Vector3.Cross(hitInfo.normal, -transform.right);
				lNrm = hitInfo.normal;
			} else {
				rHit = true;
				rIKh = hitInfo.point.y;
				rTan = Vector3.Cross(hitInfo.normal, -transform.right);
				rNrm = hitInfo.normal;
			}
		} 
		
		if (!hit) {
			// this catches the feet from ground status not changing to airborne status. 
			if (ag == AvatarIKGoal.LeftFoot) {
				lHit = false;
			} else {
				rHit = false;
			}
			
		}
	}

	// every frame update. 
	private void SetFootPosition(bool use, AvatarIKGoal ag, Vector3 heelPos, float IKh) {

		// ignores hand goals. 
		if (ag == AvatarIKGoal.LeftHand || ag == AvatarIKGoal.RightHand)
			return;
		
		if (use) {
			Vector3 pos = new Vector3(heelPos.x, IKh + footOffset, heelPos.z);
			anim.SetIKPositionWeight(ag, 1);
			anim.SetIKPosition(ag, pos);

		} else {
			anim.SetIKPositionWeight(ag, 0);
			
		}
	}

	private void SetFootRotation(bool h, Vector3 tan, Vector3 nrm, AvatarIKGoal ag) {
		// ignores hand goals. 
		if (ag == AvatarIKGoal.LeftHand || ag == AvatarIKGoal.RightHand)
			return;

		if (h) {
			Quaternion rot = Quaternion.LookRotation(tan, nrm);
			anim.SetIKRotationWeight(ag, 1);
			anim.SetIKRotation(ag, rot);
		} else {
			// releasing foot rotation, which pushes the animation back to local defaults. 
			anim.SetIKRotationWeight(ag, 0);
		}
	}

	public bool isGrounded() {
		Vector3 n;
		return isGrounded(out n);
	}
	
	/// <summary>
	/// Casts a sphere the width of the capsule down to just past its bottom and ignores the
	/// object's own layer. The result is true only for a hit where the normal is straight up (angle
	/// 0). On a miss, nrm stays Vector3.up.
	/// </summary>
	public bool isGrounded(out Vector3 nrm) {
		nrm = Vector3.up;
		Vector3 origin = transform.position + mainCollider.center;
		int mask = 1 << gameObject.layer;
		mask = ~mask;

		RaycastHit hitInfo;
		if (Physics.SphereCast(origin, mainCollider.radius, Vector3.down, out hitInfo, (mainCollider.height/2 - mainCollider.radius + mainCollider.contactOffset), mask)) {
			nrm = hitInfo.normal;
			float ang = 90 - Vector3.Angle(Vector3.up, nrm);
			if (ang >= 90) {
				return true;
			}
			
		}
		return false;
	}
}
