/*
 * Wires a collapsible settings panel for one of three operation modes. CollapsedItemAwakeAction
 * first decides whether the Screen group is hidden, which it is on web player and WebGL. It then
 * rewires, per mode, which groups each group lists in CollapsedWhenOpen, where each group docks,
 * which item each affects, and which children the root holds. It also shows or hides the 3D and 2D
 * groups and sets whether the camera control changes the cursor. In 2D mode it additionally
 * activates a scale/move system and routes the move and scale buttons through a UIEventManager
 * task. ExitButton restores the default cursor and hands control to an asset-bundle loader, or
 * quits.
 */
using BelteMex.UnityUI;
using BelteMex.AssetBundleLib;
using UnityEngine.UI;
using UnityEngine;
using BelteMex.Coordinate;
namespace DalroRo.Standard {
public class UISettings : MonoBehaviour {
    public enum OperationMode { OperationMode3D, OperationModeNone, OperationMode2D };
    public CustomSetting CustomSetting;
    public OperationMode Mode;
    public CollapseItem Group_Root;
    public CollapseItem Group_FullScreen;
    public CollapseItem Group_Screen;
    public CollapseItem Group_3D;
    public CollapseItem Group_2D;
    public CollapseItem Group_Other;
    public GameObject ScaleMoveSystem;
    public AssetBundleLoader AssetBundleLoader;
    public bool HideScreen = true;
    /// <summary>
    /// Without a loader, or when the loader resolves no target, the application quits. Otherwise
    /// cursor changes are turned off and the default cursor restored before the loader starts.
    /// </summary>
    public void ExitButton() {
        if (AssetBundleLoader != null) {
            CustomSetting.CameraMouseControl.ChangeCursor = false;
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            AssetBundleLoader.GetAssetBundleTarget();
            if (AssetBundleLoader.AssetBundleTarget != null) {
                AssetBundleLoader.StartLoadAssetBundle();
            } else {
                Application.Quit();
            }
        } else {
            Application.Quit();
        }
    }
    public void CollapsedItemAwakeAction(CollapseItem item) {
        // HideScreen is recomputed on every call, so whatever value was set in the inspector is
        // overwritten here.
        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WebGLPlayer) {
            HideScreen = true;
        } else {
            HideScreen = false;
        }
        // In 3D mode without hiding, the dock chain is FullScreen → Screen → 3D → Other. Each of
        // Screen, 3D and Other lists the other two in CollapsedWhenOpen. With hiding, Screen is
        // deactivated and the chain shortens to FullScreen → 3D → Other, with 3D also rooted at
        // FullScreen.
        switch (Mode) {
            case OperationMode.OperationMode3D:
                if (HideScreen) {
                    Group_3D.CollapsedWhenOpen = new CollapseItem[] { Group_Other };
                    Group_Other.CollapsedWhenOpen = new CollapseItem[] { Group_3D };
                    Group_FullScreen.EffectItem = Group_3D;
                    Group_3D.DockItem = Group_FullScreen;
                    Group_3D.RootItem = Group_FullScreen;
                    Group_Screen.gameObject.SetActive(false);
                } else {
                    Group_Screen.CollapsedWhenOpen = new CollapseItem[] { Group_3D, Group_Other };
                    Group_3D.CollapsedWhenOpen = new CollapseItem[] { Group_Screen, Group_Other };
                    Group_Other.CollapsedWhenOpen = new CollapseItem[] { Group_Screen, Group_3D };
                    Group_Screen.DockItem = Group_FullScreen;
                    Group_Screen.EffectItem = Group_3D;
                    Group_3D.DockItem = Group_Screen;
                }
                // Common to both layouts: Other docks under 3D, and its null EffectItem ends the
                // EffectItem chain.
                Group_3D.EffectItem = Group_Other;
                Group_Other.DockItem = Group_3D;
                Group_Other.EffectItem = null;
                Group_3D.gameObject.SetActive(true);
                Group_2D.gameObject.SetActive(false);
                if (HideScreen) {
                    // The root's children follow the same order as the dock chain.
                    Group_Root.ChildItem = new CollapseItem[] { Group_FullScreen, Group_3D, Group_Other };
                } else {
                    Group_Root.ChildItem = new CollapseItem[] { Group_FullScreen, Group_Screen, Group_3D, Group_Other };
                }
                // The camera control changes the cursor only in 3D mode; the other two modes
                // switch it off.
                CustomSetting.CameraMouseControl.ChangeCursor = true;
                break;
            // In None mode both 3D and 2D are hidden, so only FullScreen, Other and, when not
            // hidden, Screen remain. With Screen hidden, Other has an empty CollapsedWhenOpen and
            // docks directly under FullScreen.
            case OperationMode.OperationModeNone:
                if (HideScreen) {
                    Group_Other.CollapsedWhenOpen = new CollapseItem[] { };
                    Group_FullScreen.EffectItem = Group_Other;
                    Group_Other.DockItem = Group_FullScreen;
                    Group_Screen.gameObject.SetActive(false);
                } else {
                    Group_Screen.CollapsedWhenOpen = new CollapseItem[] { Group_Other };
                    Group_Other.CollapsedWhenOpen = new CollapseItem[] { Group_Screen };
                    Group_Screen.DockItem = Group_FullScreen;
                    Group_Screen.EffectItem = Group_Other;
                    Group_Other.DockItem = Group_Screen;
                }
                Group_Other.EffectItem = null;
                Group_3D.gameObject.SetActive(false);
                Group_2D.gameObject.SetActive(false);
                if (HideScreen) {
                    Group_Root.ChildItem = new CollapseItem[] { Group_FullScreen, Group_Other };
                } else {
                    Group_Root.ChildItem = new CollapseItem[] { Group_FullScreen, Group_Screen, Group_Other };
                }
                CustomSetting.CameraMouseControl.ChangeCursor = false;
                break;
            // The 2D layout is the 3D layout with Group_2D in place of Group_3D.
            case OperationMode.OperationMode2D:
                if (HideScreen) {
                    Group_2D.CollapsedWhenOpen = new CollapseItem[] { Group_Other };
                    Group_Other.CollapsedWhenOpen = new CollapseItem[] { Group_2D };
                    Group_FullScreen.EffectItem = Group_2D;
                    Group_2D.DockItem = Group_FullScreen;
                    Group_2D.RootItem = Group_FullScreen;
                    Group_Screen.gameObject.SetActive(false);
                } else {
                    Group_Screen.CollapsedWhenOpen = new CollapseItem[] { Group_2D, Group_Other };
                    Group_2D.CollapsedWhenOpen = new CollapseItem[] { Group_Screen, Group_Other };
                    Group_Other.CollapsedWhenOpen = new CollapseItem[] { Group_Screen, Group_2D };
                    Group_Screen.DockItem = Group_FullScreen;
                    Group_Screen.EffectItem = Group_2D;
                    Group_2D.DockItem = Group_Screen;
                }
                Group_2D.EffectItem = Group_Other;
                Group_Other.DockItem = Group_2D;
                Group_Other.EffectItem = null;
                Group_3D.gameObject.SetActive(false);
                Group_2D.gameObject.SetActive(true);
                if (HideScreen) {
                    Group_Root.ChildItem = new CollapseItem[] { Group_FullScreen, Group_2D, Group_Other };
                } else {
                    Group_Root.ChildItem = new CollapseItem[] { Group_FullScreen, Group_Screen, Group_2D, Group_Other };
                }
                // When ScaleMoveSystem is not assigned, it searches for ScaleDragView components
                // under this object's grandparent, including inactive ones. The grandparent of the
                // first match found is taken as the system. This relies on both hierarchies being
                // at least two levels deep.
                if (ScaleMoveSystem == null) {
                    ScaleDragView[] sdv = transform.parent.parent.GetComponentsInChildren<ScaleDragView>(true);
                    if (sdv.Length > 0) {
                        ScaleMoveSystem = sdv[0].transform.parent.parent.gameObject;
                    }
                }
                if (ScaleMoveSystem != null) {
                    ScaleMoveSystem.SetActive(true);
                }
                // Buttons under the object named Collapse_2D are matched by object name. Each
                // click selects the "2D" task and calls ButtonMoveClick or ButtonScaleClick
                // through the UIEventManager found in the scene.
                UIEventManager manager = FindObjectOfType<UIEventManager>();
                GameObject go = GameObject.Find("Collapse_2D");
                foreach (Button button in go.GetComponentsInChildren<Button>()) {
                    if (button.gameObject.name == "Button_Move") {
                        button.onClick.AddListener(() => {
                            manager.SetTaskName("2D");
                            manager.Call("ButtonMoveClick");
                        });
                    } else if (button.gameObject.name == "Button_Scale") {
                        button.onClick.AddListener(() => {
                            manager.SetTaskName("2D");
                            manager.Call("ButtonScaleClick");
                        });
                    }
                }
                CustomSetting.CameraMouseControl.ChangeCursor = false;
                break;
            default:
                break;
        }
    }
}
}
