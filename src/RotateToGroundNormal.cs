/*
 * Eases the object's height toward the ground below it and records whether that ground is tagged
 * ShipBody, skipping enemies in the Dead state.
 */
using UnityEngine;

public class RotateToGroundNormal : MonoBehaviour {
    public enum TagsUnderAI {
        ShipBody,
        Other
    }

    public LayerMask RaycastHitLayers;
    public EnemyHandler SelfEnemyHandler;
    public TagsUnderAI CurTagUnderAI;

    private void AdjustHeightToGround() {
        Vector3 OurPos = transform.position;

        RaycastHit HitResult;

        // The cast starts 10 units up so ground slightly above the object is still found; with no
        // hit, tag and position stay unchanged.
        if (Physics.SphereCast(OurPos + (Vector3.up * 10), 0.2f, -Vector3.up, out HitResult, 50f, RaycastHitLayers)) {
            if(HitResult.collider.CompareTag("ShipBody"))
                CurTagUnderAI = TagsUnderAI.ShipBody;
            else
                CurTagUnderAI = TagsUnderAI.Other;

            transform.position = Vector3.Lerp(transform.position, new Vector3(OurPos.x, HitResult.point.y, OurPos.z), Time.deltaTime * 5f);
        }
    }

    private void FixedUpdate() {
        // ID % 5 shifts each enemy's slot, e.g. ID 7 runs only when frameCount % 5 is 3.
        if((Time.frameCount + SelfEnemyHandler.SelfEnemyID % 5) % 5 != 0)
            return;

        if(SelfEnemyHandler.CurrentState != EnemyHandler.AIState.Dead) {
            AdjustHeightToGround();
        }
    }
}
