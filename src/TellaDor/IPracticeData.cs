/*
 * A practice entry identified by block and exercise numbers, with title, description and image.
 */
namespace TellaDor
{
    public interface IPracticeData {
        int block { get; set; }
        int exercise { get; set; }
        string title { get; set; }
        string description { get; set; }
        string image { get; set; }
    }

}
