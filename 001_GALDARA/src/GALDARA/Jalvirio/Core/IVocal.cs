using UnityEngine;

namespace GALDARA.Jalvirio.Core
{
    //https://blog.unity.com/ja/technology/variable-definition-with-a-decribable-interface-in-unity-20-csharp7-enhanced
    // インスタンスから見たらIVocalインスタンスの中身はSeの再生処理をしているように見えるだけ。
    // つまりIVocalは「SE機能を持つ」ことをインスタンスに表しているに過ぎず、やっていることは時間差で発火する普通のSE再生メソッド
    public interface IVocal
    {
        // 他のクラスと干渉してAudioClipがunload出来なくならないようにusedAudioIDを持つようにする
        // 最初はAudioのAddressableに仕込もうと思ったが、ID→addressableにするには参照しないといけないから大変そうだななので、Audioに仕込むことにした
        GameSetting.Sound.Audio_ID[] GetUsedAudio();
    }
}
