using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

/// <summary>Scripts that no other script calls, run on the objects they would be attached to.</summary>
public class ScriptTests
{
    /// <summary>
    /// Clearing the loop stops objects from earlier tests being stepped here.
    /// </summary>
    public ScriptTests() => PlayerLoop.Clear();

    [Fact]
    public void SpriteAnimationSendsItsFramesAndProgressToItsOwnMaterial()
    {
        var go = new GameObject("Sprite");
        var sprite = go.AddComponent<SpriteRenderer>();
        // The rect over 256×128 gives bounds (64/256, 0/128, 64/256, 32/128) = (0.25, 0, 0.25,
        // 0.25).
        sprite.sprite = new Sprite { textureRect = new Rect(64, 0, 64, 32), texture = new Texture2D(256, 128) };
        var animation = go.AddComponent<SpriteAnimation>();
        animation.m_texture = new Texture2D(1024, 64);
        PlayerLoop.Step(0.02f);
        var values = sprite.material.values;
        // 1024 / 64 = 16 cells.
        Assert.Equal(16, values["_CellCount"]);
        Assert.Same(animation.m_texture, values["_AnimTex"]);
        Assert.Equal(new Vector4(0.25f, 0, 0.25f, 0.25f), values["_Bounds"]);

        animation.SetDirection(false);
        // Reversed, progress p is sent as 1 - p. Here 0.2 becomes 0.8 at once.
        animation.SetProgress(0.2f, true);
        Assert.Equal(0.8f, (float)values["_Progress"], 1e-5);
        // Without the second argument the value reaches the material only on the next step, as 1 -
        // 0.3 = 0.7.
        animation.SetProgress(0.3f);
        PlayerLoop.Step(0.02f);
        Assert.Equal(0.7f, (float)values["_Progress"], 1e-5);
    }

    [Fact]
    public void PartileEffectSteersOldParticlesToItsTargetAndGoesWhenNoneAreLeft()
    {
        var target = new GameObject("Target");
        var go = new GameObject("Effect");
        var system = go.AddComponent<ParticleSystem>();
        var effect = go.AddComponent<PartileEffect>();
        effect.m_system = system;
        effect.m_target = target;
        effect.Play(1, Vector3.zero);
        system.Emit(new ParticleSystem.EmitParams { position = new Vector3(200, 0, 0), startLifetime = 100 }, 1);
        var particles = new ParticleSystem.Particle[1];

        // The particle is not steered at 0.5 s but is steered at 1.1 s, at 10 units/s toward the
        // target at the origin.
        PlayerLoop.Step(0.5f);
        system.GetParticles(particles);
        Assert.Equal(Vector3.zero, particles[0].velocity);
        PlayerLoop.Step(0.6f);
        system.GetParticles(particles);
        Assert.Equal(new Vector3(-10, 0, 0), particles[0].velocity);

        float closest = 200;
        // 100 steps give 10 s. Unity's null check turns true once the effect destroys its object.
        for (int i = 0; i < 100 && go != null; i++)
        {
            if (system.GetParticles(particles) == 1) closest = particles[0].position.x;
            PlayerLoop.Step(0.1f);
        }
        Assert.True(go == null);
        Assert.InRange(closest, 40, 50);
    }

    [Fact]
    public void WheelTorqueFollowsTheArrowKeysUpToItsCap()
    {
        var go = new GameObject("Wheel");
        var body = go.AddComponent<Rigidbody>();
        var wheel = go.AddComponent<ExampleWheelController>();
        wheel.acceleration = 10;
        wheel.motionVectorRenderer = new GameObject("Motion").AddComponent<Renderer>();
        var values = wheel.motionVectorRenderer.material.values;
        // Input.held is shared between tests, so the finally block empties it.
        Input.held.Add(KeyCode.UpArrow);
        try
        {
            PlayerLoop.Step(0.02f);
            // Each step adds 10 to the spin. Up turns it negative, and _MotionAmount is -x/100 =
            // 0.1.
            Assert.Equal(-10, body.angularVelocity.x);
            Assert.Equal(0.1f, (float)values["_MotionAmount"], 1e-5);
            for (int i = 0; i < 20; i++) PlayerLoop.Step(0.02f);
            // 21 steps would reach -210, but the spin is capped at 100 either way. At the cap,
            // _MotionAmount is held at 0.25.
            Assert.Equal(-100, body.angularVelocity.x, 1e-3);
            Assert.Equal(0.25f, values["_MotionAmount"]);
            Input.held.Clear();
            Input.held.Add(KeyCode.DownArrow);
            for (int i = 0; i < 15; i++) PlayerLoop.Step(0.02f);
            // Fifteen steps at +10 take -100 to 50. At that spin, -0.5 is held at -0.25.
            Assert.Equal(50, body.angularVelocity.x, 1e-3);
            Assert.Equal(-0.25f, values["_MotionAmount"]);
        }
        finally { Input.held.Clear(); }
    }

    [Fact]
    public void MaterialFactoryMakesOneMaterialAShaderAndDestroysThemAll()
    {
        // The finally block clears the shared shader table again.
        var bloom = Shader.loaded["Hidden/Post FX/Bloom"] = new Shader();
        try
        {
            var factory = new MaterialFactory();
            var material = factory.Get("Hidden/Post FX/Bloom");
            Assert.Same(material, factory.Get("Hidden/Post FX/Bloom"));
            Assert.Same(bloom, material.shader);
            // The name is "PostFX - " followed by the last part of the shader path.
            Assert.Equal("PostFX - Bloom", material.name);
            Assert.Equal(HideFlags.DontSave, material.hideFlags);
            Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
            factory.Dispose();
            // Dispose destroys every material the factory made.
            Assert.True(material == null);
        }
        finally { Shader.loaded.Clear(); }
    }

    [Fact]
    public void PerfectCatchPitchFollowsPitchBounds()
    {
        var audio = new GameObject("Audio").AddComponent<AudioManager>();
        audio.collectPerfect = new GameObject("Perfect").AddComponent<AudioSource>();
        audio.pitchBounds = new Vector2(1, 1.5f);
        audio.SetSpeed(0.5f);
        // The pitch is 1 + (1.5 - 1) × 0.5 = 1.25.
        Assert.Equal(1.25f, audio.collectPerfect.pitch);
        audio.SetSpeed(2);
        // It is not clamped: at speed 2, 1 + 0.5 × 2 = 2.
        Assert.Equal(2, audio.collectPerfect.pitch);
    }
}
