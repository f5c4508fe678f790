/*
 * Fills the memory list with one MemoryItem per MemoryData under the item root; each call adds
 * items, and nothing here removes earlier ones.
 */
using UnityEngine;
using GALDARA.Jalvirio.Core;
public class MemoryDialog : DialogBase
{
    [SerializeField]
    private Transform memoryItemRoot;

    [SerializeField]
    private MemoryItem memoryItemPrefab;

    public void SetUp(MemoryData[] datas)
    {
        foreach (var data in datas)
        {
            Instantiate(memoryItemPrefab.gameObject, memoryItemRoot).GetComponent<MemoryItem>().SetUp(data);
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
