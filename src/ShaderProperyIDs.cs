/*
 * Caches the integer IDs that Unity assigns to named shader properties, so material reads and
 * writes can use the int overloads instead of passing strings each call. Each field is a static
 * readonly value filled once, when the class is first touched, by calling Shader.PropertyToID with
 * the property name. Other scripts read these fields, for example ShadowMovement writing _Wave
 * every frame.
 */
using UnityEngine;

public static class ShaderProperyIDs {
    /// <summary>
    /// PropertyToID returns the same ID for the same name everywhere in one run, whatever shader or
    /// material it is later used with. The property does not need to exist in any shader for an ID
    /// to be issued. IDs are only stable within a run, so they should not be saved to disk.
    /// </summary>
    public static readonly int _MainTex = Shader.PropertyToID("_MainTex");
    public static readonly int _NoiseTex = Shader.PropertyToID("_NoiseTex");
    public static readonly int _Alpha = Shader.PropertyToID("_Alpha");
    public static readonly int _Color = Shader.PropertyToID("_Color");
    public static readonly int _FrontColor = Shader.PropertyToID("_FrontColor");
    public static readonly int _BackColor = Shader.PropertyToID("_BackColor");
    public static readonly int _Phase = Shader.PropertyToID("_Phase");
    /// <summary>
    /// Written by ShadowMovement.Update through this ID, while its Start reads the same property
    /// with the string "_Wave"; both refer to one property.
    /// </summary>
    public static readonly int _Wave = Shader.PropertyToID("_Wave");
    public static readonly int _OffsetDistance = Shader.PropertyToID("_OffsetDistance");
    public static readonly int _BaseOffset = Shader.PropertyToID("_BaseOffset");
    public static readonly int _OffsetFrequency = Shader.PropertyToID("_OffsetFrequency");
    public static readonly int _Outline = Shader.PropertyToID("_Outline");
    public static readonly int _OutlineColor = Shader.PropertyToID("_OutlineColor");
    public static readonly int _Color1 = Shader.PropertyToID("_Color1");
    public static readonly int _Color2 = Shader.PropertyToID("_Color2");
    public static readonly int _Color3 = Shader.PropertyToID("_Color3");
    public static readonly int _Subtraction = Shader.PropertyToID("_Subtraction");
    public static readonly int _OutlineAlpha = Shader.PropertyToID("_OutlineAlpha");
    public static readonly int _OutlineSwitch = Shader.PropertyToID("_OutlineSwitch");
    public static readonly int _FatOutlineSwitch = Shader.PropertyToID("_FatOutlineSwitch");
    public static readonly int _LineWeightAnimation = Shader.PropertyToID("_LineWeightAnimation");
    public static readonly int _SideMovementSpeed = Shader.PropertyToID("_SideMovementSpeed");
    public static readonly int _SideMovementDistance = Shader.PropertyToID("_SideMovementDistance");
    /// <summary>
    /// The Gerstner and base sine groups are separate properties; setting one group's frequency,
    /// height or speed does not affect the other.
    /// </summary>
    public static readonly int _GerstnerShape = Shader.PropertyToID("_GerstnerShape");
    public static readonly int _GerstnerFreq = Shader.PropertyToID("_GerstnerFreq");
    public static readonly int _GerstnerHeight = Shader.PropertyToID("_GerstnerHeight");
    public static readonly int _GerstnerSpeed = Shader.PropertyToID("_GerstnerSpeed");
    public static readonly int _BaseSineFreq = Shader.PropertyToID("_BaseSineFreq");
    public static readonly int _BaseSineHeight = Shader.PropertyToID("_BaseSineHeight");
    public static readonly int _BaseSineSpeed = Shader.PropertyToID("_BaseSineSpeed");
    public static readonly int _ReduceJitter = Shader.PropertyToID("_ReduceJitter");
    public static readonly int _DisplaceRepeats = Shader.PropertyToID("_DisplaceRepeats");
    public static readonly int _DisplaceSpeed = Shader.PropertyToID("_DisplaceSpeed");
    /// <summary>
    /// Holds the same ID as _DrawnAnimationDisplaceDistance below, because both are built from the
    /// name "_DisplaceDistance".
    /// </summary>
    public static readonly int _DisplaceDistance = Shader.PropertyToID("_DisplaceDistance");
    public static readonly int _WaveOffset = Shader.PropertyToID("_WaveOffset");
    public static readonly int _FadeWave = Shader.PropertyToID("_FadeWave");
    public static readonly int _LineMainTex = Shader.PropertyToID("_LineMainTex");
    public static readonly int _LineColor = Shader.PropertyToID("_LineColor");
    public static readonly int _ReflectionMainTex = Shader.PropertyToID("_ReflectionMainTex");
    public static readonly int _ReflectionColor = Shader.PropertyToID("_ReflectionColor");
    public static readonly int _SprayMainTex = Shader.PropertyToID("_SprayMainTex");
    public static readonly int _SprayColor = Shader.PropertyToID("_SprayColor");
    public static readonly int _WaterMask = Shader.PropertyToID("_WaterMask");
    public static readonly int _Colliders = Shader.PropertyToID("_Colliders");
    public static readonly int _WaterfallBounds = Shader.PropertyToID("_WaterfallBounds");
    /// <summary>
    /// The placement texel sizes and the plain _TexelSizeX/_TexelSizeY further down are distinct
    /// names, so they give distinct IDs and set different properties.
    /// </summary>
    public static readonly int _PlacementTexelSizeX = Shader.PropertyToID("_PlacementTexelSizeX");
    public static readonly int _PlacementTexelSizeY = Shader.PropertyToID("_PlacementTexelSizeY");
    public static readonly int _BackgroundTex = Shader.PropertyToID("_BackgroundTex");
    public static readonly int _WaterTex = Shader.PropertyToID("_WaterTex");
    public static readonly int _BgColor0 = Shader.PropertyToID("_BgColor0");
    public static readonly int _BgColor1 = Shader.PropertyToID("_BgColor1");
    public static readonly int _WaterColorTop = Shader.PropertyToID("_WaterColorTop");
    public static readonly int _WaterColorBottom = Shader.PropertyToID("_WaterColorBottom");
    public static readonly int _Repeats = Shader.PropertyToID("_Repeats");
    public static readonly int _AlphaCurve = Shader.PropertyToID("_AlphaCurve");
    public static readonly int _AlphaCurveTwo = Shader.PropertyToID("_AlphaCurveTwo");
    public static readonly int _WaterSprayAmount = Shader.PropertyToID("_WaterSprayAmount");
    public static readonly int _FlowingWaterHeight = Shader.PropertyToID("_FlowingWaterHeight");
    public static readonly int _TexelSizeX = Shader.PropertyToID("_TexelSizeX");
    public static readonly int _TexelSizeY = Shader.PropertyToID("_TexelSizeY");
    public static readonly int _LeftEdge = Shader.PropertyToID("_LeftEdge");
    public static readonly int _RightEdge = Shader.PropertyToID("_RightEdge");
    public static readonly int _AspectRatio = Shader.PropertyToID("_AspectRatio");
    /// <summary>
    /// _NoiseXScale/_NoiseYScale here and _NoiseScaleX/_NoiseScaleY below differ only in word
    /// order, so they are different properties; using the wrong field silently sets a property the
    /// shader may not read.
    /// </summary>
    public static readonly int _NoiseXScale = Shader.PropertyToID("_NoiseXScale");
    public static readonly int _NoiseYScale = Shader.PropertyToID("_NoiseYScale");
    /// <summary>
    /// _NoiseSpeed is a separate property from the per-axis _NoiseSpeedX and _NoiseSpeedY.
    /// </summary>
    public static readonly int _NoiseSpeed = Shader.PropertyToID("_NoiseSpeed");
    public static readonly int _NoiseSpeedX = Shader.PropertyToID("_NoiseSpeedX");
    public static readonly int _NoiseSpeedY = Shader.PropertyToID("_NoiseSpeedY");
    public static readonly int _NoiseScaleX = Shader.PropertyToID("_NoiseScaleX");
    public static readonly int _NoiseScaleY = Shader.PropertyToID("_NoiseScaleY");
    public static readonly int _NoiseOffsetX = Shader.PropertyToID("_NoiseOffsetX");
    public static readonly int _NoiseOffsetY = Shader.PropertyToID("_NoiseOffsetY");
    public static readonly int _NoiseOffsetScaler = Shader.PropertyToID("_NoiseOffsetScaler");

    /// <summary>
    /// The name passed is "_DisplaceDistance", so this field holds exactly the same ID as
    /// _DisplaceDistance; writing either one changes the same material property.
    /// </summary>
    public static readonly int _DrawnAnimationDisplaceDistance = Shader.PropertyToID("_DisplaceDistance");
}
