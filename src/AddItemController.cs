/// <summary>
/// Panel of the TM scene editor that opens where the user clicks on the scene, to add an item there:
/// the items created from its menus are placed at its position.
/// </summary>
public class AddItemController : PanelController
{
}
