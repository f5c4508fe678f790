namespace GALDARA.Jalvirio.Core
{
    public partial class GameDataManager
    {
        /// <summary>
        /// Drops the stage pool of the run that has ended.
        /// </summary>
        public void ReleaseIngameData()
        {
            stagePoolData = null;
            stagePoolOwner = null;
        }
    }
}
