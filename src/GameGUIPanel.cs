/*
 * Holds references to the in-game inventory, keyboard, game menu and help panel.
 */
using UnityEngine;

public class GameGUIPanel : MonoBehaviour
{
    public Inventory inventory;
    public Keyboard keyboard;
    public GameMenu gameMenu;
    public HelpPanel helpPanel;
}
