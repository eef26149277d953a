/// <summary>
/// The grid of pen types; highlighting a pen sends "Category Selected" with its identifier, so
/// the stats follow the selection.
/// </summary>
public class LivestockViewHandler : SelectableGridViewHandler<LivestockViewCell, DataPen>
{
    public const string MESSAGE_CATEGORY_SELECTED = "Category Selected";

    public override void OnCellHighlighted(SelectableGridViewCell<DataPen> cell)
    {
        base.OnCellHighlighted(cell);
        TriggerOnSendMessage(MESSAGE_CATEGORY_SELECTED, cell.data.identifier);
    }
}
