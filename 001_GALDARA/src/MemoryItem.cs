/*
 * Shows one memory entry, which is unlocked when its story's talk is marked opened; unlocked
 * entries load their image and replay that talk when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using GALDARA.Jalvirio.Core;

using Debug = UnityEngine.Debug;

public class MemoryItem : MonoBehaviour
{
    [SerializeField]
    private Image cgImage;

    [SerializeField]
    private Transform unLodedDisplayRoot;

    [SerializeField]
    private Transform lockedDisplayRoot;

    private MemoryData data;

    private bool unLocked = true;

    public void SetUp(MemoryData data)
    {
        this.data = data;
        unLocked = GameDataManager.I.System.GetTalkOpended(data.StoryName);
        unLodedDisplayRoot.gameObject.SetActiveCheck(unLocked);
        lockedDisplayRoot.gameObject.SetActiveCheck(!unLocked);


        //表示
        if (unLocked)
        {
            GameResourceManager.I.LoadSpriteToImage(cgImage, data.ImagePath, GameResourceManager.SpriteSizeApply.None, () =>
            {
                cgImage.SetEnableCheck(true);
            });
        }

        // Sets the image's enabled state at once, so a locked entry shows no image, while an
        // unlocked one is enabled again by the load callback.
        cgImage.SetEnableCheck(unLocked);


    }

    public void OnClick()
    {
        if (unLocked is false) return;


        //会話
        GameTalkManager.I.StartTargetTalk(new string[] { data.StoryName} );
    }
}
