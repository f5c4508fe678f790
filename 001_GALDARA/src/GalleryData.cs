/*
 * Gallery asset holding a title image path and an array of CG entries, each with a small and a big
 * image path as strings.
 */
using System;
using GALDARA.Jalvirio.Core;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/Gallery/CreateData")]
public class GalleryData : BaseData
{
    [Serializable]
    public class GalleryCgData
    {
        public string ImagePath;
        public string BigImagePath;
    }

    public string TitleImagePath;
    
    public GalleryCgData[] Datas;
}
