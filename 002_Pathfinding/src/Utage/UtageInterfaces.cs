/*
 * Interfaces the Utage code relies on for clickable objects, fades, custom graphic objects, binary
 * save data, setting sheets, asset setting rows, image effect strength and transitions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Utage
{
    internal interface IAdvClickEvent
    {
        GameObject gameObject { get; }

        void AddClickEvent(bool isPolygon, StringGridRow row, UnityAction<BaseEventData> action);
        void RemoveClickEvent();
    }

    public interface IAdvFade
    {
        /// <summary>
        /// Each takes a duration and an onComplete callback.
        /// </summary>
        void FadeIn(float time, Action onComplete);
        void FadeOut(float time, Action onComplete);
        void RuleFadeIn(AdvEngine engine, AdvTransitionArgs data, Action onComplete);
        void RuleFadeOut(AdvEngine engine, AdvTransitionArgs data, Action onComplete);
    }

    public interface IAdvGraphicObjectCustom
    {
        void ChangeResourceOnDrawSub(AdvGraphicInfo graphic);
        void OnEffectColorsChange(AdvEffectColor color);
    }

    public interface IAdvGraphicObjectCustomCommand
    {
        void SetCommandArg(AdvCommand command);
    }

    /// <summary>
    /// OnRead must consume the same values in the same order that OnWrite wrote them, since a
    /// BinaryReader reads the stream sequentially.
    /// </summary>
    public interface IBinaryIO
    {
        string SaveKey { get; }

        void OnWrite(BinaryWriter writer);
        void OnRead(BinaryReader reader);
    }

    /// <summary>
    /// Adds OnClear to the binary read and write members.
    /// </summary>
    public interface IAdvSaveData : IBinaryIO
    {
        void OnClear();
    }

    /// <summary>
    /// Setting data parsed from StringGrid sheets, with a boot step that receives the
    /// AdvSettingDataManager and a call to download everything.
    /// </summary>
    public interface IAdvSetting
    {
        List<StringGrid> GridList { get; }

        void ParseGrid(StringGrid grid);
        void BootInit(AdvSettingDataManager dataManager);
        void DownloadAll();
    }

    public interface IAssetFileSettingData
    {
        StringGridRow RowData { get; }
    }

    public interface IAssetFileSoundSettingData : IAssetFileSettingData
    {
        float IntroTime { get; }
        float Volume { get; }
    }

    public interface IImageEffectStrength
    {
        float Strength { get; set; }
    }

    public interface ITransition
    {
        void Open();
        void Close();
        void CancelClosing();

        bool IsPlaying { get; }
    }
}
