using UnityEngine;

/// <summary>
/// The game's own kind of EZ GUI button, kept in the dialog for the portrait being shown.
/// </summary>
public class UIButtonMaxi : UIButton {
}
