/*
 * Shop stage data that lists the skills and items offered for sale.
 */
using System;

[Serializable]
public class ShopStage : StageDataBase
{
    public SkillData[] SellSkillDatas;
    public ItemData[] SellItemDatas;
}
