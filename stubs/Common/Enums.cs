/*
 * Stand-in for the host's enumerations: the members this module and its example name.
 */
namespace Common.Infrastructure.Enums
{
    public enum FilterType
    {
        Curves,
        AGradient,
        LensGeometry,
        SplitToning,
        TextureOverlay,
        TextureOverlayLocal,
        AugmentedSky,
        SkyReplacement,
        Vignette,
        LutMapping,
        DodgeBurn,
        DodgeAndBurnMaskGroup,
        DodgeAndBurnBrush,
        SunRays,
        BiColorTonning,
        CameraLensCalibration,
        LocalDev,
        BlackAndWhite,
        PortraitEnhancerPlus,
        SkinEnhancer,
        SkinSoftener,
        PeopleSlimFilter,
        Color3DLut,
        ColorBW,
        ColorBasic
    }

    public enum LayerTypeEnum
    {
        Image,
        Adjustment,
        Background,
        BackgroundLayer,
        LensBlur
    }

    public enum EffectType
    {
        Slider,
        ComboBox,
        CheckBox,
        ToggleButton,
        OptionalData
    }

    public enum NavigationToViewEnum
    {
        Main,
        SetOrientation,
        MoveTexture,
        PaintDodgeBurn,
        SunRaysMove,
        LuminarViewSkyEditorMove
    }

    public enum HistogramEnum
    {
        Luminance,
        R,
        G,
        B
    }

    public enum ImageFileTypeEnum
    {
        All
    }
}

namespace Common.Core.Enums
{
    public enum EffectsGroupType
    {
        None,
        Tab,
        Panel
    }
}
