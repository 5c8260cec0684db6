/*
 * Builds a ground grid of empty cell objects filled with named placeholders, then keeps the cells
 * near the tracked transform shown. Start picks a random ground texture, creates the cells, fills
 * them with "Bush", "Bat" and "Slime" placeholders and starts a 0.3 s loop. Each pass the loop
 * moves the neighbour cells under the target, hides the other cells and shows the neighbours.
 * OnBlockVisibility uses each placeholder's name as its pool key: showing a cell pulls an object
 * from PoolFactory into each empty placeholder, and hiding a cell returns it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnvironmentController : MonoBehaviour {
    [System.Serializable]
    public class GroundTextureSet {
        public string key;
        public Texture texture;
        public Vector2 tiling;
    }

    [SerializeField] private Transform targetTransform;
    private GameObject gridParent;
    public GroundTextureSet[] groundSets;
    [SerializeField] private Material targetMaterial;

    private Dictionary<Vector2, GameObject> gridMapParent = new Dictionary<Vector2, GameObject>();

    private void Start () {
        var groundSet = groundSets[UnityEngine.Random.Range(0, groundSets.Length)];
        targetMaterial.mainTexture = groundSet.texture;
        targetMaterial.SetTextureScale("_MainTex", groundSet.tiling);
        this.GenerateGrid();
        this.FillInRow();
        StartCoroutine(IntervalUpdated(.3f));
    }

    private void GenerateGrid() {
        gridParent = new GameObject("GridParent");
        // Half the grid size, rounded down, gives a symmetric range; a width of 5 gives x = 2 and
        // cells -2 to 2.
        int x = (int)Mathf.Floor(GameConfig.GridSize.x * 0.5f);
        int y = (int)Mathf.Floor(GameConfig.GridSize.y * 0.5f);

        for (int iX = -x; iX <= x; iX++) {
            for (int iY = -y; iY <= y; iY++) {
                GameObject gameObject = new GameObject("grid" + iX + "_" + iY);
                gameObject.transform.position = new Vector3 (iX * GameConfig.GridMultiplier, 0, iY * GameConfig.GridMultiplier);
                gameObject.transform.SetParent(gridParent.transform, false);
                gameObject.SetActive(false);
                // Cells are keyed by grid index and start inactive, so pooled objects are only
                // taken when a cell is first shown.
                gridMapParent.Add(new Vector2(iX, iY), gameObject);
            }
        }
    }

    public void GameStart () {
        
    }

    private void FillInRow () {
        int x = (int)Mathf.Floor(GameConfig.GridSize.x * 0.5f);
        int y = (int)Mathf.Floor(GameConfig.GridSize.y * 0.5f);

        for (int iX = -x; iX <= x; iX++) {
            for (int iY = -y; iY <= y; iY++) {
                GameObject group = gridMapParent[new Vector2(iX, iY)];
                var mult = GameConfig.GridMultiplier;
                // The bound is redrawn on every check, so the number of bushes per cell is random,
                // from 0 up to at most 40.
                for (int I = 0; I < UnityEngine.Random.value * 40f; I++) {
                    GameObject gameObject = new GameObject("Bush");
                    gameObject.transform.SetParent(group.transform, false);
                    // Local offsets lie from -mult up to 0 on each axis.
                    gameObject.transform.localPosition = new Vector3 (UnityEngine.Random.value * mult - mult, 0f, UnityEngine.Random.value * mult - mult);
                }

                for (int I = 0; I < 10; I++) {
                    GameObject gameObject = new GameObject("Bat");
                    gameObject.transform.SetParent(group.transform, false);
                    gameObject.transform.localPosition = new Vector3 (UnityEngine.Random.value * mult - mult, 0f, UnityEngine.Random.value * mult - mult);
                }

                for (int I = 0; I < 20; I++) {
                    GameObject gameObject = new GameObject("Slime");
                    gameObject.transform.SetParent(group.transform, false);
                    gameObject.transform.localPosition = new Vector3 (UnityEngine.Random.value * mult - mult, 0f, UnityEngine.Random.value * mult - mult);
                }
            }
        }
    }

    private System.Collections.IEnumerator IntervalUpdated(float time) {
        var instruction = new WaitForSeconds(time);
        while (true) {
            var xPosition = Mathf.RoundToInt(targetTransform.transform.position.x / GameConfig.GridMultiplier);
            var yPosition = Mathf.RoundToInt(targetTransform.transform.position.z / GameConfig.GridMultiplier);
            // The offset centres the window; a size of 3 gives -1, so indices run from one cell
            // before the target to one after.
            var offset = - Mathf.FloorToInt(GameConfig.OcculusionGridSize * 0.5f);

            var cachedKeys = GetNeighbors(new Vector2(xPosition, yPosition), GameConfig.OcculusionGridSize);

            for (int iX = 0; iX < GameConfig.OcculusionGridSize; iX++) {
                for (int iY = 0; iY < GameConfig.OcculusionGridSize; iY++) {
                    var x = xPosition + iX + offset;
                    var y = yPosition + iY + offset;
                    // Keys are reused in list order, wrapping with the modulo if the window holds
                    // more cells than keys.
                    var k = (iX + GameConfig.OcculusionGridSize * iY) % cachedKeys.Count;
                    gridMapParent[cachedKeys[k]].transform.localPosition = new Vector3(x * GameConfig.GridMultiplier, 0, y * GameConfig.GridMultiplier);
                }
            }

            // Cells leaving view are hidden first, so their pooled objects go back before the
            // visible cells draw from the pool.
            gridMapParent.ToList().ForEach(l => {
                bool visible = cachedKeys.Contains(l.Key);
                if (!visible) {
                    OnBlockVisibility(l.Value, visible);
                    l.Value.SetActive(visible);   
                }
            });

            gridMapParent.ToList().ForEach(l => {
                bool visible = cachedKeys.Contains(l.Key);
                if (visible) {
                    OnBlockVisibility(l.Value, visible);
                    l.Value.SetActive(visible);   
                }
            });

            yield return instruction;
        }
    }

    public List<Vector2> GetNeighbors (Vector2 current, int size) {
        var offset = - Mathf.FloorToInt(size * 0.5f);
        var neighbors = new List<Vector2>();
        for (int iX = 0; iX < size; iX++) {
            for (int iY = 0; iY < size; iY++) {
                // x comes from iY and y from iX, so keys are listed column by column.
                var x = (int)(current.x + offset + iY);
                var y = (int)(current.y + offset + iX);

                // Coordinates wrap with % 5, and C# keeps the sign, so keys stay within -4 to 4;
                // current (7,0) with size 3 gives x values 1, 2 and 3.
                neighbors.Add(new Vector2(x % 5, y % 5));
            }
        }

        return neighbors;
    }

    public void OnBlockVisibility (GameObject p, bool visible) {
        // Returns early if the cell is already in the requested state, so placeholders are filled
        // or emptied only on a change.
        if (p.activeSelf == visible) {
            return;
        }

        p.SetActive(visible);

        for (int I = 0; I < p.transform.childCount; I++) {
            var placeholder = p.transform.GetChild(I);
            string key = placeholder.gameObject.name;
            // Only an empty placeholder gets a pooled object, which is centred on x/z and keeps
            // its own height.
            if (visible && placeholder.childCount == 0) {
                var pooled = PoolFactory.GetFromPool(key);
                if (pooled != null) {
                    pooled.transform.SetParent(placeholder, false);
                    pooled.transform.localPosition = new Vector3(0, pooled.transform.localPosition.y, 0);
                    pooled.SetActive(true);
                    var unitTarget = pooled.GetComponent<IUnitTarget>();
                    if (unitTarget != null) {
                        // Pooled units that accept a target are pointed at the tracked transform.
                        unitTarget.SetUnitTarget(this.targetTransform);
                    }
                }
            } else if (!visible && placeholder.childCount > 0) {
                var pooled = placeholder.GetChild(0).gameObject;
                var unitTarget = pooled.GetComponent<IUnitTarget>();
                if (unitTarget != null) {
                    // The target is cleared before the object goes back to the pool under its
                    // placeholder's name.
                    unitTarget.SetUnitTarget(null);
                }
                PoolFactory.ReturnFromPool(pooled, key);
            }
        }
    }
}
