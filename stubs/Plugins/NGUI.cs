// Stand-in for the NGUI widgets the game uses (UILabel, UISprite, UITexture, UIButton, UIPanel,
// UICheckbox, UIGrid, UITable, NGUITools): they hold what the scripts set; nothing is drawn.
// UIGrid and UITable lay out their children.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour {
    public string text = "";
}

public class UISprite : MonoBehaviour {
    public string spriteName = "";
    public Color color = Color.white;
    public int depth;
}

public class UITexture : MonoBehaviour {
    public Material material;
}

public class UIButton : MonoBehaviour {
}

public class UIPanel : MonoBehaviour {
}

public class UICheckbox : MonoBehaviour {
    public bool isChecked = true;
}

// Reposition puts the active children, in name order, cellWidth apart along x and cellHeight
// apart down y, maxPerLine to a row: 0 keeps them in one row, 1 makes one column. Each child
// keeps its z.
public class UIGrid : MonoBehaviour {
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    public void Reposition() {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in transform) {
            if (child.gameObject.active)
                children.Add(child);
        }
        // Stable: children with the same name keep their child order.
        List<Transform> order = new List<Transform>(children);
        children.Sort((a, b) => {
            int byName = string.CompareOrdinal(a.name, b.name);
            return byName != 0 ? byName : order.IndexOf(a).CompareTo(order.IndexOf(b));
        });

        int x = 0;
        int y = 0;
        foreach (Transform child in children) {
            child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, child.localPosition.z);
            x++;
            if (maxPerLine > 0 && x >= maxPerLine) {
                x = 0;
                y++;
            }
        }
    }
}

// Laid out as a grid.
public class UITable : UIGrid {
}

public static class NGUITools {
    public static void SetActive(GameObject go, bool state) {
        if (go != null)
            go.SetActiveRecursively(state);
    }
}
