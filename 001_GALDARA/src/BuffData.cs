using UnityEngine;
using GALDARA.Jalvirio.Core;

[System.Serializable]
[CreateAssetMenu(menuName = "ScriptableObject/Buff/CreateData")]
public class BuffData : BaseData
{
    /// <summary>
    /// The numbers are stored in assets, so existing values must not be renumbered.
    /// </summary>
    public enum BuffType
    {
        None = 0,
        Damage = 1,        //고정 데미지
        Shield = 2,        //고정 방어도
        Heal = 3,          //고정 체력 회복량
        DamageChange = 4,           //데미지 변경
        DamageChange_P = 5,         //데미지 변경 %
        ShieldGetChange = 6,        //방어도 획득량 변경
        ShieldGetChange_P = 7,      //방어도 획득량 변경 %
        TakeDamageChange = 8,             //받는 데미지 변경 플랫
        TakeDamageChange_P = 9,             //받는 데미지 변경 %
        CostRecover = 10,  //코스트 회복
        NoDamage = 11,     //피해를 입지 않음
        DebuffBlock = 12,  //디버프 방지
        CounterAttack = 13,//자신이 받는 데미지만큼 적에게 반사
        Boom = 14,         //자신이 죽을 때 데미지
        ChangeRangeToAllCostZero = 15,//모든 공격이 전체 공격으로 변경, 비용 없음
        FirstSkillTwice = 16,//선행공격이었던 스킬을 2번 발동 후 사라짐
        Reborn = 17,        //죽는 순간에 체력을 완전히 회복
        Fortress = 18,      //방어도 획득 조정
        HpToDamage = 19,    //체력을 방어도로 변환
        ChangeRangeToAll = 20,//모든 공격이 전체 공격으로 변경, 비용 있
        DoubleDamage = 21,  //데미지 2배
        BlockAttack = 22,   //공격 막음
        DamageChangeShort = 23,
        ShieldGetChangeShort = 24,
        DamageChangeCharge = 25,
        OneMore = 26,
    }
    /// <summary>
    /// TimeDown counts down turns, Charge counts uses, and Passive depends on RegetType.
    /// </summary>
    public enum UseType
    {
        TimeDown = 0,
        Charge = 1,
        Passive = 2,
    }
    public enum DisplayType
    {
        None = 0,
        Turn = 1,
        Charge = 2,
    }
    /// <summary>
    /// Rule for when the same buff is gained again.
    /// </summary>
    public enum ReGetType
    {
        None = 0,
        AddTurn = 1,
        AddCharge = 2,
        FreshTurn = 3
    }

    public BuffType Type = BuffType.None;
    public ReGetType RegetType = ReGetType.None;
    public UseType BuffUseType = UseType.TimeDown;
    public Sprite BuffIcon;
    /// <summary>
    /// With TimeDown, this is the number of turns; with Charge, it is the number of charges.
    /// </summary>
    public int HoldTurn;
    /// <summary>
    /// Flat or percent amount, depending on Type; for the _P variants it is read as a percentage.
    /// </summary>
    public float BuffEffect;
    public MessageType BuffName;
    public MessageType BuffDescription;
    public bool IsPositive;

    /// <summary>
    /// Chooses whether the icon counter shows turns or charges.
    /// </summary>
    public DisplayType GetDisplayType
    {
        get
        {
            switch (BuffUseType)
            {
                case UseType.TimeDown:
                    return DisplayType.Turn;
                case UseType.Charge:
                    return DisplayType.Charge;
                case UseType.Passive:
                    // A passive buff with no regain rule shows turns; any regain rule shows
                    // charges.
                    return RegetType == ReGetType.None ? DisplayType.Turn : DisplayType.Charge;
                default:
                    return DisplayType.None;
            }
        }
    }

}
