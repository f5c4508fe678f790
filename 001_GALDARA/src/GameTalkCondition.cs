[System.Serializable]
public class GameTalkCondition
{
    /// <summary>
    /// Kinds of progress check; ConditionFlag holds the threshold each count must reach.
    /// </summary>
    public enum ConditionType
    {
        None, 
        TotalClearCount,                //총 클리어 횟수
        TotalEasyClearCount,            //총 Easy난이도 클리어 횟수
        TotalNormalClearCount,          //...                 Normal
        TotalHardClearCount,            //...                 Hard
        TotalStageFailedCount,          //총 스테이지 실패 횟수

        ChapterClearCount,              //해당 챕터 클리어 횟수
        ChapterEasyClearCount,          //해당 챕터 Easy난이도 클리어 횟수
        ChapterNormalClearCount,        //...                 Normal
        ChapterHardClearCount,          //...                 Hard
        ChapterStageFailedCount,        //해당 챕터 스테이지 실패 횟수
        BattleClear,                    //배틀 승리
        BattleFaild                     //배틀 패배
    }

    public enum TalkLocation
    {
        Street, Shop, Battle, NormalIn, HardIn
    }

    /// <summary>
    /// A talk can qualify only while the current chapter is one of these indexes.
    /// </summary>
    public int[] ChapterIndex;
    public TalkLocation Location;
    public ConditionType Type;
    /// <summary>
    /// Threshold for count conditions, using &gt;=; the battle conditions ignore it.
    /// </summary>
    public int ConditionFlag;
}
