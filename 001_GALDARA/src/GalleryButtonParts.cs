/*
 * Gallery button part for the title menu that hides its own root during setup, and whose click
 * handler does nothing; OpenBigImage opens a large-image dialog for one gallery entry.
 */
using System.Collections;
using GALDARA.Jalvirio.Core;
using UnityEngine;

using static GameSetting.Scene;
using static GameSetting.Sound;

public class GalleryButtonParts : UiPartsBase
{

    [SerializeField] private GalleryDialog galleryDialogPrefab;
    private GalleryDialog galleryDialog;

    [SerializeField] private GalleryBigImageDialog galleryBigImageDialogPrefab;
    private GalleryBigImageDialog galleryBigImageDialog;

    private GalleryData[] galleryDatas;

    public override IEnumerator OnSetUp(RectTransform partsRoot, GameDataManagerBase gameData)
    {
        partsRoot.gameObject.SetActiveCheck(false);
        yield break;
    }

    public override void OnClick(UiEventNotification notification)
    {
    }

    void OpenBigImage(GalleryData galleryData)
    {
        // The dialog is created once under dialogRoot, set up with the whole galleryDatas array,
        // centred and scaled to 1; later calls reuse the same instance.
        if (galleryBigImageDialog == null && galleryBigImageDialogPrefab)
        {
            galleryBigImageDialog = Instantiate(galleryBigImageDialogPrefab, dialogRoot);
            galleryBigImageDialog.SetUp(galleryDatas);
            galleryBigImageDialog.CachedRectTrans.SetLocalPosition(Vector3.zero);
            galleryBigImageDialog.CachedRectTrans.SetLocalScale(1);
        }

        // Opens at the position in galleryDatas whose ID equals the requested entry's ID.
        galleryBigImageDialog.Show(galleryDatas.FindIndex(t => t.ID == galleryData.ID));
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {

    }
}
