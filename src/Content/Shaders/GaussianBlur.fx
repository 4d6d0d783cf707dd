// The blur GaussBlurComponent draws with: the scene sampled at eleven offsets along one axis,
// each sample weighted, and the samples summed.
texture SceneTex;
float4 SampleOffsets[11];
float SampleWeights[11];

sampler SceneSampler = sampler_state
{
    Texture = <SceneTex>;
};

float4 BlurPixelShader(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = 0;
    for (int i = 0; i < 11; i++)
        color += tex2D(SceneSampler, texCoord + SampleOffsets[i].xy) * SampleWeights[i];
    return color;
}

technique GaussianBlur
{
    pass Blur
    {
        PixelShader = compile ps_2_0 BlurPixelShader();
    }
}
