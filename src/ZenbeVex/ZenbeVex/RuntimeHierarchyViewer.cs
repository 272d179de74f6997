/*
 * Draws a debug panel for browsing the active scene's object tree with GUILayout, so it must be
 * called from OnGUI while HierachyViewerPanelShow is true. A hidden "HierachyTracker" object
 * serves as the cursor, and its parent is the object being browsed. At the top level, the panel
 * lists the scene's root objects. Clicking an object that has children moves the cursor under that
 * object, and "< Up" moves it back one level. Each button shows the object's name and whether it
 * is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using static NS_ZenbeVex.MainPlugin;

namespace NS_ZenbeVex
{
    internal static class RuntimeHierarchyViewer
    {
        private static GameObject HierachyTracker = null;
        public static bool HierachyViewerPanelShow = false;
        private static Vector2 scrollPosition = Vector2.zero;

            public static void DrawRuntimeHierarchy()
        {
            if (HierachyViewerPanelShow)
            {

                // If the object being browsed is destroyed, the tracker is destroyed along with
                // it. This check then creates a new tracker at the top level.
                if (HierachyTracker == null)
                {
                    HierachyTracker = new GameObject("HierachyTracker");
                }
                // The tracker having no parent means the view is at the scene root, so the root
                // objects are listed.
                if (HierachyTracker.transform.root == HierachyTracker.transform)
                {

                    GameObject[] allGameObjects = SceneManager.GetActiveScene().GetRootGameObjects();

                    scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(300), GUILayout.Height(500));
                    for (var i = 0; i < allGameObjects.Length; i++)
                    {
                        // The tracker is itself a root object while at the top level, and it is a
                        // sibling while browsing, so it is left out of both lists by name.
                        if (!allGameObjects[i].name.Contains("HierachyTracker"))
                        {
                            if (GUILayout.Button(allGameObjects[i].name + " : " + allGameObjects[i].activeInHierarchy.ToString()))
                            {
                                // Only objects with children can be entered; clicking a leaf does
                                // nothing.
                                if (allGameObjects[i].transform.childCount > 0)
                                {
                                    HierachyTracker.transform.SetParent(allGameObjects[i].transform);
                                }
                            }
                        }
                    }
                    GUILayout.EndScrollView();
                }
                else
                {
                    if (GUILayout.Button("< Up"))
                    {
                        // When the browsed object is a root, going up detaches the tracker and
                        // returns to the scene list. Otherwise the tracker moves to its
                        // grandparent.
                        if (HierachyTracker.transform.parent.root == HierachyTracker.transform.parent)
                        {
                            HierachyTracker.transform.SetParent(null);
                        }
                        else
                        {
                            HierachyTracker.transform.SetParent(HierachyTracker.transform.parent.parent);
                        }
                    }
                    // After going up to the top level there is no parent to list, so drawing stops
                    // here and the root list appears on the next GUI pass.
                    if (HierachyTracker.transform.parent == null)
                    {
                        return;
                    }
                    scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(300), GUILayout.Height(500));
                    for (var i = 0; i < HierachyTracker.transform.parent.childCount; i++)
                    {
                        if (!HierachyTracker.transform.parent.GetChild(i).name.Contains("HierachyTracker"))
                        {
                            if (GUILayout.Button(HierachyTracker.transform.parent.GetChild(i).name + " : " + HierachyTracker.transform.parent.GetChild(i).gameObject.activeInHierarchy.ToString()))
                            {
                                if (HierachyTracker.transform.parent.GetChild(i).childCount > 0)
                                {
                                    HierachyTracker.transform.SetParent(HierachyTracker.transform.parent.GetChild(i));
                                    // The loop reads children through the tracker's parent, which
                                    // has just changed. Stopping here keeps the rest of this pass
                                    // from listing the new parent's children under the old
                                    // indexes.
                                    break;
                                }
                            }
                        }
                    }
                    GUILayout.EndScrollView();
                }
            }
        }

        public static void ToggleView()
        {
            HierachyViewerPanelShow = !HierachyViewerPanelShow;
        }
    }
}
