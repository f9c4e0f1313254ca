/*
 * Builds a zip line from a chain of point objects, placing one stretched piece between each pair
 * of neighbouring points. Each piece sits at the midpoint of its segment and is rotated to point
 * along it. The point objects are then destroyed. The second overload gathers points from a
 * parent's ZipLinePoint children and destroys the parent.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace block
{
    public class ZipLine : MonoBehaviour 
    {
        public static List<GameObject> GetZipLinePiecesFromPoints(GameObject[] points)
        {
            List<GameObject> outList = new List<GameObject>();
            GameObject piecePrefab = BlockPrefabs.Get(BlockTypes.ZipLinePiece);

            // N points give N-1 pieces, so zero or one point gives an empty list.
            for (int i = 0; i < points.Length - 1; i++)
            {
                Vector3 prev = points[i].gameObject.transform.position;
                Vector3 next = points[i + 1].gameObject.transform.position;

                Vector3 midpoint = new Vector3((prev.x + next.x) / 2, (prev.y + next.y) / 2, (prev.z + next.z) / 2);
                // Turns the prefab's downward axis to point from prev to next.
                Quaternion rotation = Quaternion.FromToRotation(new Vector3(0, -1, 0), next - prev);
                GameObject piece = Instantiate(piecePrefab, midpoint, rotation) as GameObject;

                // The prefab's y scale is multiplied by half the segment length in the x-y plane,
                // with z ignored. For points (0,0) and (4,3), the midpoint is (2,1.5) and yscale
                // is 2.5.
                float yscale = Mathf.Sqrt(Mathf.Pow(midpoint.x - prev.x, 2) + Mathf.Pow(midpoint.y - prev.y, 2));
                piece.transform.localScale 
                    = new Vector3(piece.transform.localScale.x,
                                  piece.transform.localScale.y * yscale,
                                  piece.transform.localScale.z);
                outList.Add(piece);
                // Only points before the last are destroyed here. The last point survives this
                // overload.
                Destroy(points[i]);
            }

            return outList;
        }

        public static List<GameObject> GetZipLinePiecesFromPoints(GameObject parent)
        {
            // Chain order follows the order in which GetComponentsInChildren returns the children.
            ZipLinePoint[] points = parent.GetComponentsInChildren<ZipLinePoint>();
            GameObject[] pointObjects = points.Select(point => point.gameObject).ToArray();
            List<GameObject> output = GetZipLinePiecesFromPoints(pointObjects);
            // Destroying the parent also removes its child points, including the last one, which
            // the array overload leaves.
            Destroy(parent);
            return output;
        }
    }
}
