/*
 * Enumerations and delegate types for the Utage code: command wait and page control modes, error
 * message kinds, asset loading options, sound, lip sync, motion, UI event and tween kinds. Several
 * are marked Flags and use powers of two, so values combine with bitwise OR.
 */
using System;

namespace Utage
{
    public enum AdvCommandWaitType
    {
        ThisAndAdd, PageWait, InputWait, Add, NoWait
    }

    public enum AdvErrorMsg
    {
        Import,
        NotLinkedScenarioLabel,
        RedefinitionScenarioLabel,
        NotFoundScnarioLabel,
        NotSettingSheet,
        UnknownTag,
        SoundType,
        BgLayerIsNotDefined,
        ReadLayerSaveData,
        ElseIf,
        Else,
        EndIf,
        CommandParseNull,
        NotScenarioLabel,
        NotFoundTweenGameObject,
        UpdateSceneLabel,
        EndSceneGallery,
        ChacacterCountOnImport
    }

    public enum AdvPageControllerType
    {
        InputBrPage, KeepText, Next, Input, Br, InputBr, BrPage
    }

    public enum AdvRenderTextureMode
    {
        None, Image, DefaultShader, Cusotm
    }

    /// <summary>
    /// Each platform is a separate bit, so a set such as Android | iOS is 3.
    /// </summary>
    [Flags]
    public enum AssetBundleTargetFlags
    {
        Android = 1,
        iOS = 2,
        WebGL = 4,
        Windows = 8,
        OSX = 16
    }

    /// <summary>
    /// None is 0, the empty set; Streaming | Tsv, for example, is 9.
    /// </summary>
    [Flags]
    public enum AssetFileLoadFlags
    {
        None = 0,
        Streaming = 1,
        Audio3D = 2,
        TextureMipmap = 4,
        Tsv = 8
    }

    public enum AssetFileLoadPriority
    {
        Default, Preload, BackGround, DownloadOnly
    }

    public enum AssetFileStrageType
    {
        Server, StreamingAssets, Resources
    }

    public enum AssetFileType
    {
        Text, Texture, Sound, UnityObject
    }

    public enum CsvType
    {
        Csv, Tsv
    }

    /// <summary>
    /// Internal, so only its own assembly can use it.
    /// </summary>
    internal enum ImageEffectType
    {
        Custom,
        ColorFade,
        Bloom,
        Blur,
        Mosaic,
        GrayScale,
        MotionBlur,
        ScreenOverlay,
        Sepia,
        NegaPosi,
        FishEye,
        Twirl,
        Vortex
    }

    public enum LanguageName
    {
        English, Japanese
    }

    public enum LipSynchMode
    {
        Text, Voice
    }

    [Flags]
    public enum LipSynchType
    {
        Text = 0,
        Voice = 1,
        TextAndVoice = 2
    }

    public enum MotionPlayType
    {
        Default, Loop, PingPong, IdleOnEnd, NoReplay, RandomGroup
    }

    public enum SoundPlayMode
    {
        Add, Replay, NotPlaySame
    }

    public enum SoundType
    {
        /// <summary>
        /// Max sits last, so its value, 4, equals the number of members before it.
        /// </summary>
        Bgm, Se, Ambience, Voice, Max
    }

    /// <summary>
    /// Seventeen single bits from 1 to 65536, so any mix fits in an int; PointerDown | PointerUp is
    /// 4608.
    /// </summary>
    [Flags]
    public enum UiEventMask
    {
        BeginDrag = 1,
        Cancel = 2,
        Deselect = 4,
        Drag = 8,
        Drop = 16,
        EndDrag = 32,
        InitializePotentialDrag = 64,
        Move = 128,
        PointerClick = 256,
        PointerDown = 512,
        PointerEnter = 1024,
        PointerExit = 2048,
        PointerUp = 4096,
        Scroll = 8192,
        Select = 16384,
        Submit = 32768,
        UpdateSelected = 65536
    }

    public enum VoiceStopType
    {
        OnNextVoice, OnClick
    }

    public enum iTweenType
    {
        ColorFrom,
        ColorTo,
        MoveAdd,
        MoveBy,
        MoveFrom,
        MoveTo,
        PunchPosition,
        PunchRotation,
        PunchScale,
        RotateAdd,
        RotateBy,
        RotateFrom,
        RotateTo,
        ScaleAdd,
        ScaleBy,
        ScaleFrom,
        ScaleTo,
        ShakePosition,
        ShakeRotation,
        ShakeScale,
        Stop,
        /// <summary>
        /// Max is 21, the count of the members before it.
        /// </summary>
        Max
    }

    /// <summary>
    /// Both delegates share one signature but are distinct types, so a variable of one cannot be
    /// assigned to the other without creating a new delegate.
    /// </summary>
    public delegate void AssetFileEvent(AssetFile file);
    public delegate void AssetFileLoadComplete(AssetFile file);
}
