/*
 * Looks up each shader property name once, when the class is first used, and keeps the integer id,
 * so material and global shader calls can take ints rather than converting strings on each call.
 */
using UnityEngine;

/// <summary>
/// Shader property ids of the game's shaders.
/// </summary>
public static class RFSHashes
{
    public static readonly int RALVABEX_OPAQUE_MAINCOLOR = Shader.PropertyToID("_MainColor");
    public static readonly int SHADER_TERRAIN_TESSELLATION_QUALITY = Shader.PropertyToID("_TessellationQuality");
    public static readonly int TERRAIN_GRASS_DISTANCE = Shader.PropertyToID("_GrassDistance");
    public static readonly int WIND_PARAMETERS = Shader.PropertyToID("_WindParameters");
    public static readonly int WIND_STRENGTH = Shader.PropertyToID("_WindStrength");
    public static readonly int WIND_TEXTURE = Shader.PropertyToID("_WindTexture");
}
