/*
 * Assigns the renderer a random material from ZombieMaterials at Awake; an empty list only logs a
 * message.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetRandomMatAwake : MonoBehaviour {
    public Renderer SelfZombieRenderer;

    public List<Material> ZombieMaterials = new List<Material>();

    private void Awake() {
        if(ZombieMaterials.Count <= 0) {
            Debug.Log("No zombie materials have been set!");
            return;
        }

        // The int Random.Range excludes its max, so 3 materials yield index 0, 1 or 2.
        SelfZombieRenderer.material = ZombieMaterials[Random.Range(0, ZombieMaterials.Count)];
    }
    
}
