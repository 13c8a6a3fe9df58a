using UnityEngine;

/// <summary>
/// Help group row of the help menu.
/// </summary>
public class HelpCellController : BaseMenuCellController {
}
