/*
 * Fills the gallery list with one GalleryItem per GalleryData under the item root, handing each
 * item the callback it invokes when it is clicked while unlocked.
 */
using UnityEngine;
using GALDARA.Jalvirio.Core;
public class GalleryDialog : DialogBase
{
    [SerializeField]
    private Transform GalleryItemRoot;

    [SerializeField]
    private GalleryItem GalleryItemPrefab;

    public void SetUp(GalleryData[] datas, System.Action<GalleryData> showBigImageAction)
    {
        foreach(var data in datas)
        {
            // Each call adds new items; nothing here removes the ones made by an earlier call.
            Instantiate(GalleryItemPrefab.gameObject, GalleryItemRoot).GetComponent<GalleryItem>().SetUp(data, showBigImageAction);
        }
    }


    public void OnClickClose()
    {
        Close();
    }

    protected override void OnRelease()
    {
       
    }

    protected override void UpdateTextLanguage(MessageData newMessageData)
    {
        
    }
}
