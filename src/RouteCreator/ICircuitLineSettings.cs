/*
 * Circuit line settings: an id, the id of the line it belongs to, and a render-path flag.
 */
namespace RouteCreator
{
    public interface ICircuitLineSettings

    {
        int Id { get; set; }
        int BelongingLineId { get; set; }
        bool IsPartOfLineRenderPath { get; set; }
    }
}
