/*
 * Computes world-space edges and reference points of UI Selectables and uses them to pick a
 * navigation neighbor in one direction. GetBestNeighbor takes the source's edge on a side,
 * ClosestSelections keeps the candidates lying beyond that edge, and BestChoice ranks them by
 * distance plus a weighted cross-axis offset, preferring those inside the direction's cone.
 * SaverGetClosestNeighbor uses this for the selection saver: it checks explicit links or computed
 * neighbors on one axis and falls back to the other. AddSaver attaches or updates that saver
 * component.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable

namespace WelroVik.AmazingUINavigation
{
    public static class Extensions
    {
        #region RectTransformHandling
        /// <summary>
        /// Get UI element edges in World
        /// (left, top, right, bottom).
        /// You can access them like that:
        /// <br/>int left = 0;
        /// <br/>int top = 1;
        /// <br/>int right = 2;
        /// <br/>int bottom = 3;
        /// </summary>
        public static float[] GetWorldEdges(this RectTransform rectTransform)
        {
            // Each edge maps one local rect coordinate through the transform and keeps one world
            // axis. The order left, top, right, bottom must match Sides (Left=0, Top=1, Right=2,
            // Bottom=3), because the readability methods index by it.
            List<float> vs = new();
            // Left
            vs.Add(rectTransform.TransformPoint(new Vector3(rectTransform.rect.xMin, 0, 0)).x);
            // Top
            vs.Add(rectTransform.TransformPoint(new Vector3(0, rectTransform.rect.yMax, 0)).y);
            // Right
            vs.Add(rectTransform.TransformPoint(new Vector3(rectTransform.rect.xMax, 0, 0)).x);
            // Bottom
            vs.Add(rectTransform.TransformPoint(new Vector3(0, rectTransform.rect.yMin, 0)).y);

            return vs.ToArray();
        }

        /// <summary>
        /// Returns the Selectable's center in world.
        /// </summary>
        public static Vector2 CenterWorldPoint(this Selectable selectable)
        {
            // Uses the transform's world position, which is the pivot, and drops z. It is the
            // rect's center only when the pivot is (0.5, 0.5).
            return new Vector2(selectable.transform.position.x, selectable.transform.position.y);
        }

        /// <summary>
        /// Returns the Selectable's left most point in world.
        /// </summary>
        public static Vector2 LeftWorldPoint(this Selectable selectable)
        {
            RectTransform rect = selectable.GetComponent<RectTransform>();

            // rect.position is the rect's minimum corner, so the local point is (xMin, yMin), the
            // bottom-left corner. The Vector2 becomes z = 0 for TransformPoint, and the world
            // result is narrowed back to Vector2.
            return rect.TransformPoint(new Vector2(rect.rect.xMin, rect.rect.position.y));
        }

        /// <summary>
        /// Returns the Selectable's top most point in world.
        /// </summary>
        public static Vector2 TopWorldPoint(this Selectable selectable)
        {
            RectTransform rect = selectable.GetComponent<RectTransform>();

            // rect.position.x equals xMin, so the local point is (xMin, yMax), the top-left
            // corner.
            return rect.TransformPoint(new Vector2(rect.rect.position.x, rect.rect.yMax));
        }

        /// <summary>
        /// Returns the Selectable's right most point in world.
        /// </summary>
        public static Vector2 RightWorldPoint(this Selectable selectable)
        {
            RectTransform rect = selectable.GetComponent<RectTransform>();

            // The local point is (xMax, yMin), the bottom-right corner.
            return rect.TransformPoint(new Vector2(rect.rect.xMax, rect.rect.position.y));
        }

        /// <summary>
        /// Returns the Selectable's bottom most point in world.
        /// </summary>
        public static Vector2 BottomWorldPoint(this Selectable selectable)
        {
            RectTransform rect = selectable.GetComponent<RectTransform>();

            // rect.position is (xMin, yMin), so this returns the same world point as
            // LeftWorldPoint.
            return rect.TransformPoint(new Vector2(rect.rect.position.x, rect.rect.yMin));
        }
        #endregion

        #region Methods for readibility
        public static float Left(this Selectable selectable)
        {
            // Each of these four helpers recomputes all four edges and picks one by casting the
            // Sides value to an index.
            return selectable.GetComponent<RectTransform>().GetWorldEdges()[(int)Sides.Left];
        }

        public static float Top(this Selectable selectable)
        {
            return selectable.GetComponent<RectTransform>().GetWorldEdges()[(int)Sides.Top];
        }

        public static float Right(this Selectable selectable)
        {
            return selectable.GetComponent<RectTransform>().GetWorldEdges()[(int)Sides.Right];

        }

        public static float Bottom(this Selectable selectable)
        {
            return selectable.GetComponent<RectTransform>().GetWorldEdges()[(int)Sides.Bottom];
        }
        #endregion

        #region SelectableNavigationSaver methods
        public static void AddSaver(this Selectable selectable, Selectable[] otherButtons, SaverSideFavor saverSideFavor)
        {
            // An existing saver is reused, so a repeated call overwrites its friends and side
            // favor instead of adding a component.
            SelectableNavigationSaver selectableNavigationSaver = selectable.gameObject.GetComponent<SelectableNavigationSaver>();

            if(selectableNavigationSaver != null)
            {
                selectableNavigationSaver.TheseAreYourFriends(otherButtons, saverSideFavor);
            }
            else
            {
                selectable.gameObject.AddComponent<SelectableNavigationSaver>().TheseAreYourFriends(otherButtons, saverSideFavor);
            }
        }
        #endregion

        #region Calculating methods
        /// <summary>
        /// Treats all the given Selectables as possible destinations and returns the closest one (in the given Side and with the given Lean).
        /// </summary>
        public static Selectable GetBestNeighbor(this Selectable selectable, Sides side, List<Selectable> otherButtons, Vector2 leanValue, float distanceLimiter = 1)
        {
            // An empty list gives null at once. If the source is in the list, the edge test below
            // drops it as long as it has positive width.
            if (otherButtons.Count <= 0) return null;

            RectTransform selectableRect = selectable.GetComponent<RectTransform>();
            // The reference is the source's world edge on the requested side. For Sides.Right with
            // that edge at x = 100, a candidate whose left edge is 120 passes and one at 90 is
            // dropped.
            Selectable[] closestSelectables = ClosestSelections(selectableRect.GetWorldEdges()[(int)side], otherButtons.ToArray(), side);

            return selectable.BestChoice(closestSelectables, side, leanValue, distanceLimiter);
        }

        public static Selectable SaverGetClosestNeighbor(this Selectable selectable, List<Selectable> otherButtons, SaverSideFavor saverSideFavor, Vector2 leanValue)
        {
            // A null or empty list gives null, and the saver then leaves the selection as it is.
            if(otherButtons == null || otherButtons.Count <= 0) return null;

            if(saverSideFavor == SaverSideFavor.X)
            {
                // An explicit navigation link wins over the computed neighbor and is used even if
                // it is not in otherButtons.
                Selectable leftNeighbor = selectable.navigation.selectOnLeft == null ? selectable.GetBestNeighbor(Sides.Left, otherButtons, leanValue, 1) : selectable.navigation.selectOnLeft;
                Selectable rightNeighbor = selectable.navigation.selectOnRight == null ? selectable.GetBestNeighbor(Sides.Right, otherButtons, leanValue, 1) : selectable.navigation.selectOnRight;
                                
                if(leftNeighbor == null && rightNeighbor != null)
                {
                    return rightNeighbor;
                }
                else if(rightNeighbor == null && leftNeighbor != null)
                {
                    return leftNeighbor;
                }
                else if(leftNeighbor == null && rightNeighbor == null)
                {
                    // With nothing on either horizontal side, the search moves to the vertical
                    // axis. That branch returns null instead of recursing, so this fallback runs
                    // at most once.
                    return selectable.SaverGetClosestNeighbor(otherButtons, SaverSideFavor.Y, leanValue);
                }

                var distanceLeft = Vector2.Distance(selectable.CenterWorldPoint(), leftNeighbor.CenterWorldPoint());
                var distanceRight = Vector2.Distance(selectable.CenterWorldPoint(), rightNeighbor.CenterWorldPoint());

                // Distances are measured center to center, and ties go left. With left at 50 and
                // right at 80 units, left is returned.
                return distanceLeft > distanceRight ? rightNeighbor : leftNeighbor;
            }
            else
            {
                Selectable topNeighbor = selectable.navigation.selectOnUp == null ? selectable.GetBestNeighbor(Sides.Top, otherButtons, leanValue, 1) : selectable.navigation.selectOnUp;
                Selectable bottomNeighbor = selectable.navigation.selectOnDown == null ? selectable.GetBestNeighbor(Sides.Bottom, otherButtons, leanValue, 1) : selectable.navigation.selectOnDown;

                if(topNeighbor == null && bottomNeighbor != null)
                {
                    return bottomNeighbor;
                }
                else if(bottomNeighbor == null && topNeighbor != null)
                {
                    return topNeighbor;
                }
                else if(topNeighbor == null && bottomNeighbor == null)
                {
                    // Reached both when Y was requested and when the X branch fell through.
                    return null;
                }

                var distanceTop = Vector2.Distance(selectable.CenterWorldPoint(), topNeighbor.CenterWorldPoint());
                var distanceBottom = Vector2.Distance(selectable.CenterWorldPoint(), bottomNeighbor.CenterWorldPoint());

                // Ties go to the top neighbor.
                return distanceTop > distanceBottom ? bottomNeighbor : topNeighbor;
            }
        }

        /// <summary>
        /// Searches for Selectables in a side of another Selectable, returns them as a array.
        /// </summary>
        private static Selectable[] ClosestSelections(float referencePoint, Selectable[] otherButtons, Sides side)
        {
            List<Selectable> selections = new();
            List<ScannedData> scannedDatas = new();
            
            // Computing Selectable corners and possible results.
            for (int i = 0; i < otherButtons.Length; i++)
            {
                // Null entries are skipped. The edge compared is the candidate's edge facing the
                // source: its right edge for a leftward search, its bottom edge for an upward one,
                // and so on.
                if (otherButtons[i] != null)
                {
                    ScannedData scannedData = new();
                    scannedData.SetCorners(otherButtons[i]);
                    float scannedSideResult = 0;

                    switch (side)
                    {
                        case Sides.Left:
                            {
                                scannedSideResult = scannedData.selectableSource.Right(); break;
                            }
                        case Sides.Right:
                            {
                                scannedSideResult = scannedData.selectableSource.Left(); break;
                            }
                        case Sides.Top:
                            {
                                scannedSideResult = scannedData.selectableSource.Bottom(); break;
                            }
                        case Sides.Bottom:
                            {
                                scannedSideResult = scannedData.selectableSource.Top(); break;
                            }
                    }

                    // World y grows upward, so a candidate above needs its bottom at or over the
                    // source's top. Equality passes, so touching elements count and overlapping
                    // ones are dropped.
                    if ((side == Sides.Left && scannedSideResult <= referencePoint) ||
                    (side == Sides.Right && scannedSideResult >= referencePoint) ||
                    (side == Sides.Top && scannedSideResult >= referencePoint) ||
                    (side == Sides.Bottom && scannedSideResult <= referencePoint))
                    {
                        scannedData.distanceFound = Mathf.Abs(scannedSideResult - referencePoint);
                        scannedDatas.Add(scannedData);
                    }
                }
            }

            // No results found, following the natural way.
            if (scannedDatas.Count == 0)
            {
                // Returns null rather than an empty array; BestChoice treats both as no result.
                return null;
            }

            // Getting results.
            foreach (var scannedResult in scannedDatas)
            {
                // Accepted candidates keep their input order, which settles ties in BestChoice.
                selections.Add(scannedResult.selectableSource);
            }

            return selections.ToArray();
        }

        /// <summary>
        /// This method will consider the "Lean Algorithm" when searching for the Selectable.
        /// </summary>
        public static Selectable BestChoice(this Selectable sourceSelectable, Selectable[] selections, Sides side, Vector2 leanValue, float distanceLimiter = 1)
        {
            // No selections, no bestChoice.
            if (selections == null || selections.Length == 0) return null;
            // One selection, no leaning needed.
            if (selections.Length == 1) return selections[0];

            // A single candidate has already been returned with no cone or distance check. From
            // here, two winners are tracked: the best candidate inside the direction's cone and a
            // fallback from outside it.
            Selectable lowestDistanceOnAxis = null;
            float lowestDistance = float.MaxValue;

            // Off-axis candidates count only if their facing points are under 300 world units
            // apart.
            float precisionLimitDistance = 300;
            Selectable lowestDistanceOffAxis = null;
            float offAxisPriority = float.MaxValue;

            // Calculating each neighbor to find best option.
            foreach (var selection in selections)
            {
                float dirSideDistance = 0;
                float orthogonalDistance = 0;

                bool isAligned = true;

                // Measuring Leaning.
                switch (side)
                {
                    case Sides.Left:
                        {
                            // Distance runs from the source's left reference point to the
                            // candidate's right one, while the offset compares center y values.
                            dirSideDistance = Vector2.Distance(sourceSelectable.LeftWorldPoint(), selection.RightWorldPoint());
                            orthogonalDistance = Mathf.Abs(sourceSelectable.CenterWorldPoint().y - selection.CenterWorldPoint().y);
                            // With distanceLimiter 1, a candidate is aligned when its cross-axis
                            // offset is below its distance along the direction, roughly a
                            // 45-degree cone. Larger limiters widen the cone.
                            isAligned = orthogonalDistance < dirSideDistance * distanceLimiter;
                            break;
                        }
                    case Sides.Top:
                        {
                            dirSideDistance = Vector2.Distance(sourceSelectable.TopWorldPoint(), selection.BottomWorldPoint());
                            orthogonalDistance = Mathf.Abs(sourceSelectable.CenterWorldPoint().x - selection.CenterWorldPoint().x);
                            isAligned = orthogonalDistance < dirSideDistance * distanceLimiter;
                            break;
                        }
                    case Sides.Right:
                        {
                            dirSideDistance = Vector2.Distance(sourceSelectable.RightWorldPoint(), selection.LeftWorldPoint());
                            orthogonalDistance = Mathf.Abs(sourceSelectable.CenterWorldPoint().y - selection.CenterWorldPoint().y);
                            isAligned = orthogonalDistance < dirSideDistance * distanceLimiter;
                            break;
                        }
                    case Sides.Bottom:
                        {
                            dirSideDistance = Vector2.Distance(sourceSelectable.BottomWorldPoint(), selection.TopWorldPoint());
                            orthogonalDistance = Mathf.Abs(sourceSelectable.CenterWorldPoint().x - selection.CenterWorldPoint().x);
                            isAligned = orthogonalDistance < dirSideDistance * distanceLimiter;
                            break;
                        }
                }

                // The offset is weighted by Mathf.Lerp(1, 10, length of leanValue), which clamps
                // to the range 1 to 10. Only the length counts, so (1, 0) and (0, 1) weigh the
                // same. With lean zero, A at distance 100 and offset 20 scores 120 and is aligned.
                // B at 60 and 70 scores 130 and is not aligned, so A wins.
                float leanedDistance = dirSideDistance + (orthogonalDistance * Mathf.Lerp(1f, 10f, leanValue.magnitude));

                if (isAligned)
                {
                    // The strict comparison keeps the earlier candidate on a tie.
                    if (leanedDistance < lowestDistance)
                    {
                        lowestDistance = leanedDistance;
                        lowestDistanceOnAxis = selection;
                    }
                }
                else
                {
                    if (dirSideDistance < precisionLimitDistance)
                    {
                        if (leanedDistance < offAxisPriority)
                        {
                            offAxisPriority = leanedDistance;
                            lowestDistanceOffAxis = selection;
                        }
                    }
                }
            }

            // Any aligned candidate beats every off-axis one, whatever the scores. Null is
            // returned when none is aligned and every off-axis candidate is 300 units or more
            // away.
            return lowestDistanceOnAxis != null ? lowestDistanceOnAxis : lowestDistanceOffAxis;
        }
        #endregion

        /// <summary>
        /// Wraps one accepted candidate during the side scan; SetCorners only stores the
        /// Selectable.
        /// </summary>
        public class ScannedData
        {
            public Selectable selectableSource;
            public float distanceFound;

            public void SetCorners(Selectable selectable)
            {
                selectableSource = selectable;
            }
        }
    }
}
