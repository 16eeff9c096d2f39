/*
 * Draws a field of billboard trees with Graphics.DrawMesh every frame, all turned to the
 * character's rotation, without creating objects. Init moves each tree from its offset to a world
 * position under zero and fits its height with SetZcoordTerra. After that, UpdateTrees runs every
 * updateTime seconds: it wraps trees around the camera in a square whose side is twice their
 * loopSize and decides which trees are drawn. Nothing is drawn until Init has run.
 */
using UnityEngine;

public class BillboardForestRenderer : MonoBehaviour {

    public BillboradTree[] trees;

    public Material material;

    public Mesh[] meshes;

    [SerializeField]
    private float updateTime = 0.1f;

    private Vector3 tempPosition;

    private Vector2 tempOffset;

    private float timer;

    private int sortingLayer;

    private bool inited;

    private Quaternion targetRotation;

	// Use this for initialization
	void Start () {
        sortingLayer = SortingLayer.NameToID("Default");
	}


    public void Init(Transform zero)
    {
        for (int i=0;i<trees.Length;i++)
        {
            tempPosition = trees[i].position + zero.position;
            tempPosition = Explore.Singletone.SetZcoordTerra(tempPosition, Explore.Singletone.ConnectedToTerrian);
            trees[i].position = tempPosition;

            trees[i].enabled = IsTreeEnabled(tempPosition, trees[i].ID);
        }

        inited = true;
    }

	// Update is called once per frame
	void Update () {
        if (!inited)
        {
            return;
        }

        timer += Time.deltaTime;
        if (timer >= updateTime)
        {
            UpdateTrees();
            // Resetting to zero, rather than subtracting updateTime, drops any leftover time.
            timer = 0;
        }

        targetRotation = Explore.Singletone.Personague.rotation;

        for (int i=0;i<trees.Length;i++)
        {
            if(trees[i].enabled)
            {
                Graphics.DrawMesh(meshes[trees[i].meshID], trees[i].position, targetRotation, material, sortingLayer);
            }
        }


    }


    private void UpdateTrees()
    {
        Vector3 cameraPosition = H_camera.CurCamera.transform.position;

        for (int i = 0; i < trees.Length; i++)
        {
            tempPosition = trees[i].position;
            tempOffset = trees[i].offset;
            // Keeps the offset position inside (camera - loopSize, camera + loopSize]: with
            // loopSize 50, camera x 0 and tree x 60, 60 > 50, so x becomes -40. Each check moves a
            // tree by at most one period per update.
            if (tempPosition.x + tempOffset.x > cameraPosition.x + trees[i].loopSize)
            {
                tempPosition.x -= trees[i].loopSize * 2;
            }
            if (tempPosition.z + tempOffset.y > cameraPosition.z + trees[i].loopSize)
            {
                tempPosition.z -= trees[i].loopSize * 2;
            }
            if (tempPosition.x + tempOffset.x <= cameraPosition.x - trees[i].loopSize)
            {
                tempPosition.x += trees[i].loopSize * 2;
            }
            if (tempPosition.z + tempOffset.y <= cameraPosition.z - trees[i].loopSize)
            {
                tempPosition.z += trees[i].loopSize * 2;
            }
            // Terrain height is sampled again only for trees that wrapped.
            if (trees[i].position != tempPosition)
            {
                tempPosition = Explore.Singletone.SetZcoordTerra(tempPosition, Explore.Singletone.ConnectedToTerrian);
                trees[i].position = tempPosition;
            }

            trees[i].enabled = IsTreeEnabled(tempPosition, trees[i].ID);
        }
        
    }

    private bool IsTreeEnabled(Vector3 pos, byte ID)
    {
        bool result = false;
        // Trees with ID 0 or 1 need a height of at least 0.012, ID 2 needs 0.7, and higher IDs are
        // never drawn. For example, ID 2 at y 0.5 is hidden.
        if ((pos.y >= 0.012f && ID <= 1) || (pos.y >= 0.7f && ID <= 2))
        {
            result = true;

        }
        if (TerrianIniterDet.Nearest != null)
        {
            // The comparison uses squared distance, so NoFoliageRadiusLarge acts as a squared
            // radius.
            if ((pos - TerrianIniterDet.Nearest.transform.position).sqrMagnitude < TerrianIniterDet.Nearest.NoFoliageRadiusLarge)
            {
                result = false;
            }
        }

        return result;
    }
}
