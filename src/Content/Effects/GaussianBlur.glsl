// GaussianBlur pixel shader (GLSL for MonoGame DesktopGL).
//
// Used with SpriteBatch, it links with SpriteBatch's own vertex shader and reads its varyings.
// GaussianBlur.targets wraps this source as the MGFX effect Content/Effects/GaussianBlur.xnb:
// technique "GaussianBlur" with one pass, and the parameters
//   float  weights[TAPS]    one weight per tap      ps_uniforms_vec4[i].x
//   float2 offsets[TAPS]    texture-coordinate offsets ps_uniforms_vec4[TAPS + i].xy
//   Texture2D colorMapTexture                       ps_s0
// Each array element takes one vec4 of the constant buffer.
#define TAPS 21

#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

uniform vec4 ps_uniforms_vec4[2 * TAPS];
uniform sampler2D ps_s0;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
    vec4 sum = vec4(0.0);
    for (int i = 0; i < TAPS; i++)
    {
        sum += ps_uniforms_vec4[i].x * texture2D(ps_s0, vTexCoord0.xy + ps_uniforms_vec4[TAPS + i].xy);
    }
    gl_FragColor = sum;
}
