using UnityEngine;

namespace GALDARA.Talk
{
    /// <summary>
    /// 会話ファイルにて使用するコマンド
    /// </summary>
    public enum TalkCommandType
    {
        /// <summary>
        /// Zero is the enum's default, so an unset command reads as None.
        /// </summary>
        None = 0,


        BGM = 1, //BGM再生

        BG_CG = 2,//BG表示

        /// <summary>
        /// From here on the values are implicit, so CHARA_SET is 3 and FADE_OUT is 27. Inserting or
        /// reordering entries shifts every later number stored as an integer.
        /// </summary>
        CHARA_SET,//キャラ情報のセット

        MSG_SET,//トーク情報のセット

        TALK_START,//会話スタート

        CHARA_SHOW,//カメラ位置指定表示

        CHARA_CG,//キャラ画像設定

        CHARA_HIDE,//キャラクター削除

        MSG_START, //トーク開始

        VOC,//声再生
        SE,//SE再生


        MSG_TITLE,//トーク話者名登録

        MSG_SHOW,//メッセージ表示

        MSG_END,//メッセージ終了

        SELE_START,//選択肢スタート

        SELE_SET,//選択肢登録

        SELE_END,//選択肢終了

        CG_SHOW,//CG表示

        CG_HIDE,//CG非表示

        IF_START,//分岐スタート

        IF_END,//分岐終了

        TALK_END,//会話終了

        CUT_IN,//カットイン表示
        SET_FLAG,//Flag登録
        SET_CHARA_P,//キャラ立ち絵オフセット設定
        FADE_IN,//フェードイン
        FADE_OUT,//フェードアウト

        /// <summary>
        /// Player-action codes start at 1000 so they stay clear of the file commands below; the
        /// entries after WAIT count up from it, with NextCommand at 1001 and ClearLog at 1012.
        /// </summary>
        WAIT = 1000,
        /// <summary>
        /// 次の文章へ
        /// </summary>
        NextCommand,
        /// <summary>
        /// ログを登録
        /// </summary>
        AddLog,

        /// <summary>
        /// ログ表示
        /// </summary>
        ShowLog,
        /// <summary>
        /// ログ非表示
        /// </summary>
        HideLog,
        /// <summary>
        /// 自動メッセージ送りON
        /// </summary>
        AutoModeOn,
        /// <summary>
        /// 自動メッセージ送りOFF
        /// </summary>
        AutoModeOff,
        /// <summary>
        /// 会話を飛ばして終了する
        /// </summary>
        SkipTalk,
        /// <summary>
        /// スキップモードON
        /// </summary>
        SkipModeOn,
        /// <summary>
        /// スキップモードOFF
        /// </summary>
        SkipModeOff,
        /// <summary>
        /// 声再生ON
        /// </summary>
        VoiceOn,
        /// <summary>
        /// 声再生OFF
        /// </summary>
        VoiceOff,
        /// <summary>
        /// ログをクリア
        /// </summary>
        ClearLog,
    }

}
