/*
 * Three callback signatures, each passed one texture: a resolved back buffer, a depth buffer, or a
 * new scene texture.
 */
using Microsoft.Xna.Framework.Graphics;

namespace PostProcessing
{
    public delegate void BackBufferResolveEventHandler(ResolveTexture2D resolveTexture);

    public delegate void DepthBufferResolveEventHandler(Texture2D depthBuffer);

    public delegate void UpdateSceneTextureEventHandler(Texture2D newSceneTex);
}
