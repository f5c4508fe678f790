/*
 * Shows one gallery entry as a thumbnail. The entry counts as unlocked when at least one of its CG
 * paths is marked opened; it then loads the title image and forwards clicks to the callback.
 * Otherwise the locked display is shown and clicks are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using GALDARA.Jalvirio.Core;

using Debug = UnityEngine.Debug;

public class GalleryItem : MonoBehaviour
{
    [SerializeField]
    private Image cgImage;

    [SerializeField]
    private Transform unLodedDisplayRoot;

    [SerializeField]
    private Transform lockedDisplayRoot;

    private GalleryData data;

    private bool unLocked;

    private System.Action<GalleryData> showBigCGAction;

    public void SetUp(GalleryData data,System.Action<GalleryData> showBigCG)
    {
        this.data = data;
        showBigCGAction = showBigCG;

        //表示するシーン数をカウント
        int displayCgCount = 0;
        foreach (var item in data.Datas)
        {
            // One opened sub-image is enough to unlock the whole entry.
            if (GameDataManager.I.System.GetCgOpened(item.ImagePath) is false) continue;

            unLocked = true;
            displayCgCount++;
        }

        // The two roots are always set to opposite states, so exactly one of them is visible.
        unLodedDisplayRoot.gameObject.SetActiveCheck(unLocked);
        lockedDisplayRoot.gameObject.SetActiveCheck(!unLocked);


        //表示
        if (unLocked)
        {
            GameResourceManager.I.LoadSpriteToImage(cgImage, data.TitleImagePath, GameResourceManager.SpriteSizeApply.None, () =>
            {
                cgImage.SetEnableCheck(true);
            });
        }
    }

    public void OnClick()
    {
        if (unLocked is false) return;

        showBigCGAction(data); 
    }
}
