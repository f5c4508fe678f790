/*
 * Direction for the Shop view. The background state is picked from a building type and its shop
 * level. Opening walks the player from a start point to a target point, then tells the simple talk
 * part to show. The building type comes from a SetupParam, the same param type that
 * SimpleTalkParts reads.
 */
using System;
using System.Collections;
using DG.Tweening;
using GALDARA.Jalvirio.Core;
using UnityEngine;

public class OutgameSceneShopDirection : DirectionBase
{
    [SerializeField]
    private PlayerController playerController;

    [SerializeField]
    private Transform playerMoveStartRoot;

    [SerializeField]
    private Transform playerMoveToRoot;
    /// <summary>
    /// Carries the building whose shop is being shown.
    /// </summary>
    public class SetupParam : GALDARA.Jalvirio.Core.SetupParam
    {
        public BuildingType SetupBuildingType;
    }

    /// <summary>
    /// Four states per building, in order, so PrepareBackGroundStateData can reach any state as
    /// building block times stride plus level.
    /// </summary>
    public enum BuildingTypeWithProgress
    {
        RestRoom_1,
        RestRoom_2,
        RestRoom_3,
        RestRoom_4,

        WeaponShop_1,
        WeaponShop_2,
        WeaponShop_3,
        WeaponShop_4,

        ArmorShop_1,
        ArmorShop_2,
        ArmorShop_3,
        ArmorShop_4,

        ItemShop_1,
        ItemShop_2,
        ItemShop_3,
        ItemShop_4
    }

    public override Type BgStateEnumType => typeof(BuildingTypeWithProgress);
    protected override int CurrentDirectionEnumIndex => (int)OutGameMainSceneModelManager.DirectionType.Shop;

    protected override IEnumerator OnSetUp()
    {
        yield break;
    }

    protected override void Prepare()
    {
    }

    public override IEnumerator PlayOpenDirection()
    {
        ShowAllBg();
        this.playerController.PlayAnimation("", 0);
        bool isDone = false;
        playerController.Move(playerMoveStartRoot.position, playerMoveToRoot.position, () => isDone = true);
        // The coroutine stays suspended until Move invokes its completion callback.
        yield return new WaitUntil(() => isDone);
        // This key must match the string that SimpleTalkParts registers; that handler fades the
        // talk in and shows the first message.
        UiEventNotificationCenter.I.Dispatch("ShowSimmpleTalkEvent");
    }

    public override IEnumerator PlayExitDirection()
    {
        yield break;
    }

    protected override void PrepareBackGroundStateData(ref int currentBgStateEnumIndex)
    {
        // With any other param the index is left unchanged.
        if (this.param is SetupParam setupParam)
        {
            // For example, a building type with value 2, GetMaxLevel 3 and shop level 1 gives 2 *
            // 4 + 1 = 9, which is ArmorShop_2; the four entries per building line up with a max
            // level of 3.
            currentBgStateEnumIndex = (int)setupParam.SetupBuildingType *
                                     (GameDataManager.I.GetMaxLevel(setupParam.SetupBuildingType) + 1)
                                     + GameDataManager.I.GetShopLevel(setupParam.SetupBuildingType);
        }
    }
}
