namespace Ixlarel.Asset {
    /// <summary>
    /// A load started by the asset or resource manager; done once it has succeeded or failed.
    /// </summary>
    public class AssetWork : AsyncWork {
        bool done;

        public override bool isDone {
            get { return done; }
        }

        public override float progress {
            get { return done ? 1f : 0f; }
        }

        public void Finish() {
            done = true;
        }
    }
}
