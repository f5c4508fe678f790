/*
 * Talk asset with play rules added: whether it plays only once, the condition that selects it, a
 * title sprite, and a scan of its commands for CG names.
 */
using System.Collections.Generic;
using GALDARA.Talk;
using UnityEngine;

public class GameTalkAsset : TalkAsset
{
    [SerializeField] private bool oneTime = true;

    public bool OneTime { get => oneTime; }
    [SerializeField] private GameTalkCondition talkCondition;
    public GameTalkCondition TalkCondition => talkCondition;

    [SerializeField] private Sprite titleSprite;

    public Sprite TitleSprite => titleSprite;

    public string[] GetCg()
    {
        // Collects the first parameter of every CG_SHOW command in command order, keeping
        // duplicates; with no such command it returns an empty array.
        List<string> cgs = new List<string>(4);

        foreach (var item in TalkCommands)
        {
            if(item.CommandType == TalkCommandType.CG_SHOW)
            {
                cgs.Add(item.Params[0]);
            }
        }

        return cgs.ToArray();
    }
}
