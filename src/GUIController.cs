/*
 * Holds inspector-assigned references to UI panels, scene controllers, the main camera object and
 * the canvas GraphicRaycaster. Header attributes group them in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIController : MonoBehaviour
{
    [Header("Panels")]
    public MenuPanel menuPanel;
    public BlockTouchPanel blockTouchPanel;
    public GameGUIPanel gameGuiPanel;
    public DialogPanel dialogPanel;
    public LoadingPanel loadingPanel;
    public RectTransform developPanel;
    public DebugPanel debugPanel;

    [Header("Scenes")]
    public MainMenuScene mainMenu;
    public StagesScene stages;
    public LevelsScene levels;
    public GameScene gameScene;

    [Header("Other")]
    public GameObject mainCameraObject;
    public GraphicRaycaster graphicRaycaster;
}
