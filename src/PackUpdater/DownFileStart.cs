/*
 * Holds one download's id, progress and flag as plain fields.
 */
namespace PackUpdater
{
    public class DownFileStart
    {
        public int Id;
        public float Prog;
        public int Flag;
    }
}
