/*
 * Holds an enemy's numeric ID and whether its AI is alive or dead.
 */
using UnityEngine;

public class EnemyHandler : MonoBehaviour {
    public enum AIState {
        Alive,
        Dead
    }

    public int SelfEnemyID;
    public AIState CurrentState;
}
