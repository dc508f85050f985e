/*
 * Keeps a trigger box matched to the smoke's rendered extent. SetBox creates the box once on a
 * separate root object, on a layer chosen by whether the casting ship is on the player's team.
 * From then on, FixedUpdate moves the box to this object and resizes it to the particle renderer's
 * bounds every physics step, using the renderer that Start found.
 */
using NFLCfg;
using UnityEngine;

/// <summary>
/// 牵引烟
/// </summary>
public class PullSmoke:MonoBehaviour {

    public ParticleSystem Partical;

    private Renderer Render;

    private BoxCollider box;

    private bool IsFlow;


    /// <summary>
    /// Subtracted from the bounds size, so bounds 40 wide give a box 30 wide; height is left as is.
    /// </summary>
    private Vector3 BoxShrink = new Vector3(10,0,10);

    private void Start() {
        Render = Partical.GetComponentInChildren<Renderer>();
        if (Render != null) {
            // Reading material gives this renderer its own copy, and queue 3005 draws it after the
            // default transparent queue of 3000.
            Render.material.renderQueue = 3005;
        }
    }

    private void FixedUpdate() {
        
        if (IsFlow) {
            box.transform.position = transform.position;
            // BoxCollider.center is local to the box's object, which was just moved to this
            // position, so the world centre is offset by it.
            box.center = Render.bounds.center - transform.position;
            box.size = Render.bounds.size - BoxShrink;
        }

        
    }


    private void OnDestroy() {
       // The box is not a child of this object, so it would outlive the smoke unless destroyed
       // here.
       if(box!=null)DestroyImmediate(box.gameObject);
       // So is the material copy that Start made.
       if(Render!=null)Destroy(Render.material);
    }
    public void SetBox(Wars_ShipLocalValue Ship) {
        if (box == null) {
            // Set only on first creation, so later calls neither make a second box nor change its
            // layer.
            IsFlow = true;
            GameObject box_Obj = new GameObject();
            box_Obj.name = "BoxColliderSmole";
            // Ships on the player's team get the team layer and all others get the enemy layer.
            if(Ship.playerTeam==SYRITRASceneManager.player.playerTeam)
            box_Obj.layer = LayerMask.NameToLayer("PullSmokeTeam");
            else
                box_Obj.layer = LayerMask.NameToLayer("PullSmokeEnimy");
            box = box_Obj.AddComponent<BoxCollider>();
            box.isTrigger = true;
        }
    }

}
