/*
 * Shows one gallery entry's CG at full size and lets the player step through it. The middle click
 * moves to the next opened sub-image of the current entry and closes the dialog after the last
 * one. Left and right jump to the nearest neighbouring entry that has any opened CG. SetUp must
 * store the entries before Show or any click handler runs, and the two indices hold the current
 * position, with -1 meaning nothing is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using GALDARA.Jalvirio.Core;


public class GalleryBigImageDialog : DialogBase
{
    [SerializeField]
    private Image bigCgImage;

    private GalleryData[] datas;

    private int currentDisplayIndex = -1;
    private int currentSubDisplayIndex = -1;
    public void SetUp(GalleryData[] datas)
    {
        this.datas = datas;
    }

    public void Show(int index)
    {
        if (index < 0 || index >= datas.Length) return;

        int findGallerSubIndex = 0;
        // If none of an entry's sub-images is opened, the dialog stays closed, because Show
        // returns before Open.
        if (TryFindTargetGallerySubIndex(index, out findGallerSubIndex) is false) return;
        currentDisplayIndex = index;
        currentSubDisplayIndex = findGallerSubIndex;
        UpdateImage();

        Open(DialogBase.UiOpenBehavior.Overlay);
    }

    /// <summary>
    /// ギャラリーインデックスから表示するサブインデックスを特定する。
    /// </summary>
    private bool TryFindTargetGallerySubIndex(int targetGalleryIndex,out int subIndex,int startSubIndex = 0)
    {
        // Set to -1 first so that every false return leaves subIndex at -1.
        subIndex = -1;
        if (targetGalleryIndex >= datas.Length || targetGalleryIndex < 0) return false;
        var data = datas[targetGalleryIndex];
        if(startSubIndex >= data.Datas.Length)
        {
            return false;
        }

        // Returns the first opened sub-image at or after startSubIndex. For example, with three
        // sub-images of which 0 and 2 are opened, a start of 1 yields 2, and a start of 3 fails
        // before scanning.
        for(int i = startSubIndex; i < data.Datas.Length; i++)
        {
            if (GameDataManager.I.System.GetCgOpened(data.Datas[i].ImagePath) is false) continue;

            subIndex = i;
            return true;
            
        }

        return false;
    }

    protected override void OnRelease()
    {
       
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
        
    }

    public void OnClickClose()
    {
        currentDisplayIndex = -1;
        currentSubDisplayIndex = -1;
        Close();
    }

    public void OnClickMiddle()
    {
        int nextSubIndex = 0;
        // Searching from the sub-index after the current one means that once the last opened
        // sub-image is shown, the next middle click closes the dialog instead of wrapping round.
        if(TryFindTargetGallerySubIndex(currentDisplayIndex, out nextSubIndex, currentSubDisplayIndex + 1))
        {
            currentSubDisplayIndex = nextSubIndex;
            UpdateImage();
        }
        else
        {
            OnClickClose();
        }
    }

    public void OnClickLeft()
    {
        if (currentDisplayIndex == 0) return;
        // Walks back to the nearest entry with at least one opened CG and shows its first opened
        // sub-image; if no such entry is found, the view stays as it is.
        for(int i = currentDisplayIndex-1;i >= 0;i--)
        {
            int nextSubIndex = 0;
            if (TryFindTargetGallerySubIndex(i, out nextSubIndex, 0) is false) continue;

            currentDisplayIndex = i;
            currentSubDisplayIndex = nextSubIndex;
            UpdateImage();
            return;
        }
        

    }

    public void OnClickRight()
    {
        // Mirrors OnClickLeft toward higher indices; on the last entry this does nothing.
        if (currentDisplayIndex == datas.Length - 1) return;
        for(int i = currentDisplayIndex+1;i < datas.Length;i++)
        {
            int nextSubIndex = 0;
            if (TryFindTargetGallerySubIndex(i, out nextSubIndex, 0) is false) continue;

            currentDisplayIndex = i;
            currentSubDisplayIndex = nextSubIndex;
            UpdateImage();
            return;
        }
       
    }

    private void UpdateImage()
    {
        // Returns early in the closed state, when both indices are -1.
        if (currentDisplayIndex < 0 || currentSubDisplayIndex < 0) return;

        GameResourceManager.I.LoadSpriteToImage(bigCgImage, datas[currentDisplayIndex].Datas[currentSubDisplayIndex].ImagePath, GameResourceManager.SpriteSizeApply.None, () =>
        {
            // The image is enabled only from the load callback, once loading reports completion.
            bigCgImage.SetEnableCheck(true);
        });
    }
}
