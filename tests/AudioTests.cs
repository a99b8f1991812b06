// J35–J38: UI sounds, sound effects, music, machine sounds.
using System.Linq;
using Obdeto;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class AudioTests : UnityTest
{
    /// <summary>
    /// Reads the audio DSP clock rather than game time, because the effect and music tests check
    /// scheduled start times on that clock.
    /// </summary>
    static double Now => UnityEngine.AudioSettings.dspTime;
    /// <summary>
    /// Gives the name of the clip a source is playing, or null when it is silent, so one equality
    /// check covers both "which clip" and "is anything playing".
    /// </summary>
    static string Playing(AudioSource s) => s.isPlaying ? s.clip.name : null;

    /// <summary>
    /// Builds a SoundEffect whose preset has master volume 0.5 and the given number of layers.
    /// Layer i picks from two clips named "a"+i and "b"+i, has volume 0.4–0.8, pitch 0.9–1.1 and
    /// spatial blend 0.5, and waits i to i+0.1 seconds before it starts.
    /// </summary>
    static SoundEffect Effect(GameObject go, int layers = 1, bool waitIfPlaying = false)
    {
        var preset = ScriptableObject.CreateInstance<SoundEffectPreset>();
        preset.masterVolume = 0.5f;
        preset.waitIfPlaying = waitIfPlaying;
        // Each layer gets a delay window one second later than the one before, so the tests can
        // tell the layers' start times apart on the DSP clock.
        preset.layers = Enumerable.Range(0, layers).Select(i => new SoundEffectPreset.SoundLayer
        {
            clips = new[] { Clip("a" + i), Clip("b" + i) }, minVolume = 0.4f, maxVolume = 0.8f,
            minPitch = 0.9f, maxPitch = 1.1f, minDelay = i, maxDelay = i + 0.1f, spatialBlend = 0.5f,
        }).ToArray();
        var fx = go.AddComponent<SoundEffect>();
        fx.preset = preset;
        return fx;
    }

    [Fact]
    public void J35_UISoundsPlayFromTheManagerThroughUISound()
    {
        var m = Sounds();
        var ui = Obj("UI");
        var sound = ui.AddComponent<UISound>();
        var slider = ui.AddComponent<Slider>();
        var scrollbar = ui.AddComponent<Scrollbar>();
        ui.SetActive(true);
        AudioSource common = Source(m, "commonUISource"), slide = Source(m, "sliderAndScrollSource"), answer = Source(m, "answerSource");
        Source(m, "highlightSource").clip = Clip("highlight");
        Source(m, "dialogueActionSource").clip = Clip("options");

        // Each UISound entry point is paired with the clip it must start on the shared common UI
        // source; the check runs right after each call.
        foreach (var (play, clip) in new (System.Action, string)[] { (sound.PlayButtonHoverSound, "buttonHover"),
            (sound.PlayButtonClickSound, "buttonClick"), (sound.PlayOpenMenuSound, "menuOpen"), (sound.PlayCloseMenuSound, "menuClose") })
        {
            play();
            Assert.Equal(clip, Playing(common));
        }

        // With maxValue 10, the value 2.5 is 0.25 of the range. The expected pitch 0.75 and volume
        // 0.2 fit pitch = 0.5 + fraction and volume = 0.8 × fraction.
        slider.maxValue = 10;
        slider.value = 2.5f;
        sound.PlaySliderMoveSound(slider);
        Assert.Equal(0.75f, slide.pitch, 4);
        Assert.Equal(0.2f, slide.volume, 4);
        // Lets the slide source finish, because other tests show a move that arrives while that
        // source is still playing gets no sound.
        Host.Run(0.6f);
        scrollbar.value = 1;
        sound.PlayScrollbarMoveSound(scrollbar);
        // The scrollbar at 1 is the full range, so the same relation gives pitch 1.5 and volume
        // 0.8.
        Assert.Equal((1.5f, 0.8f), (slide.pitch, slide.volume));

        sound.PlayHighlightObjectSound();
        m.PlayDialogueOptionsSound();
        Assert.True(Source(m, "highlightSource").isPlaying && Source(m, "dialogueActionSource").isPlaying);
        m.PlayAnswerSound(true);
        Assert.Equal("rightAnswer", Playing(answer));
        m.PlayAnswerSound(false);
        Assert.Equal("wrongAnswer", Playing(answer));
    }

    [Fact]
    public void HoverIsDroppedWhileTheCommonSourcePlays()
    {
        var m = Sounds();
        var common = Source(m, "commonUISource");
        // Hover is dropped while click still plays, but click is not blocked by anything. After
        // 0.6 s the source is free and hover plays.
        m.PlayButtonClickSound();
        m.PlayButtonHoverSound();
        Assert.Equal("buttonClick", Playing(common));
        Host.Run(0.6f);
        m.PlayButtonHoverSound();
        Assert.Equal("buttonHover", Playing(common));
    }

    [Fact]
    public void ScrollbarThresholdIgnoresSmallMovesAndCountsMovesLostToABusySource()
    {
        var m = Sounds();
        var slide = Source(m, "sliderAndScrollSource");
        var bar = Obj("Bar").AddComponent<Scrollbar>();
        // The first move, from the scrollbar's starting value to 0.01, is too small and stays
        // silent. The move to 0.5 plays at pitch 1, which is 0.5 + 0.5.
        bar.value = 0.01f;
        m.PlayScrollbarMoveSoundWithThreshold(bar);
        Assert.False(slide.isPlaying);
        bar.value = 0.5f;
        m.PlayScrollbarMoveSoundWithThreshold(bar);
        Assert.Equal(1f, slide.pitch);
        // The move to 0.9 comes while the source is busy, so pitch stays 1. It still becomes the
        // reference value, because the later move to 0.91 is treated as too small even though it
        // is far from 0.5.
        bar.value = 0.9f;
        m.PlayScrollbarMoveSoundWithThreshold(bar);
        Assert.Equal(1f, slide.pitch);
        Host.Run(0.6f);
        bar.value = 0.91f;
        m.PlayScrollbarMoveSoundWithThreshold(bar);
        Assert.False(slide.isPlaying);
        // A move of 0.05 from the 0.9 reference is large enough and plays at pitch 0.5 + 0.95 =
        // 1.45.
        bar.value = 0.95f;
        m.PlayScrollbarMoveSoundWithThreshold(bar);
        Assert.Equal(1.45f, slide.pitch, 4);
    }

    [Fact]
    public void TabletOpensAndClosesOnceEach()
    {
        var m = Sounds();
        var common = Source(m, "commonUISource");
        // Close does nothing before any open. Open plays only once and close plays only once in a
        // row, so each sound needs the other one in between.
        m.PlayTabletCloseSound();
        Assert.False(common.isPlaying);
        m.PlayTabletOpenSound();
        Assert.Equal("menuOpen", Playing(common));
        Host.Run(0.6f);
        m.PlayTabletOpenSound();
        Assert.False(common.isPlaying);
        m.PlayTabletCloseSound();
        Assert.Equal("menuClose", Playing(common));
        Host.Run(0.6f);
        m.PlayTabletCloseSound();
        Assert.False(common.isPlaying);
    }

    [Fact]
    public void J36_SoundEffectPlaysLayersOnDspClock()
    {
        // Starts with one second of run time, so the start times checked below come well after the
        // start of the clock.
        Host.Run(1f);
        var go = Obj("Effect");
        var fx = Effect(go, layers: 2);
        go.SetActive(true);
        double now = Now;
        fx.PlaySoundEffect();
        var sources = go.GetComponents<AudioSource>();
        for (int i = 0; i < 2; i++)
        {
            Assert.Contains(sources[i].clip.name, new[] { "a" + i, "b" + i });
            // The source volume is the master volume times the layer volume, so 0.5 × (0.4 to 0.8)
            // gives 0.2 to 0.4. Layer i must start within its delay window of now+i to now+i+0.1.
            Assert.InRange(sources[i].volume, 0.2f, 0.4f);
            Assert.InRange(sources[i].pitch, 0.9f, 1.1f);
            Assert.InRange(Host.PlayStart(sources[i]), now + i, now + i + 0.1);
            Assert.True(sources[i].isPlaying);
        }
        // Playing a three-layer preset through a component that was set up for two layers must end
        // with three playing sources on the same object.
        fx.PlaySoundEffect(Effect(Obj("Three"), layers: 3).preset);
        Host.Step();
        Assert.Equal(3, go.GetComponents<AudioSource>().Count(s => s.isPlaying));
    }

    [Fact]
    public void SoundEffectMakesASourcePerPresetLayerAndWaitsIfPlaying()
    {
        GameObject waits = Obj("Waits"), restarts = Obj("Restarts");
        // One AudioSource exists before activation. The three-layer effect must end with exactly
        // three sources, so the existing one is reused rather than added to, and every source
        // takes the layer's spatial blend with play-on-awake turned off.
        waits.AddComponent<AudioSource>();
        SoundEffect waiting = Effect(waits, layers: 3, waitIfPlaying: true), restarting = Effect(restarts);
        waits.SetActive(true);
        restarts.SetActive(true);
        Host.Step();
        var sources = waits.GetComponents<AudioSource>();
        Assert.Equal(3, sources.Length);
        Assert.All(sources, s => Assert.True(s.spatialBlend == 0.5f && !s.playOnAwake));

        waiting.PlaySoundEffect();
        restarting.PlaySoundEffect();
        var other = restarts.GetComponent<AudioSource>();
        double first = Host.PlayStart(sources[0]), otherFirst = Host.PlayStart(other);
        Host.Step();
        // A second call while playing keeps the waiting effect's start time but restarts the other
        // effect.
        waiting.PlaySoundEffect();
        restarting.PlaySoundEffect();
        Assert.Equal(first, Host.PlayStart(sources[0]));
        Assert.NotEqual(otherFirst, Host.PlayStart(other));
        // 3.2 s is longer than the largest layer delay of 2.1 s. After it, the waiting effect
        // accepts a new play and its start time changes.
        Host.Run(3.2f);
        waiting.PlaySoundEffect();
        Assert.NotEqual(first, Host.PlayStart(sources[0]));
    }

    [Fact]
    public void FirstAnimationCallIsSwallowedUnlessIgnored()
    {
        GameObject a = Obj("A"), b = Obj("B");
        SoundEffect checkedFx = Effect(a), ignoredFx = Effect(b);
        var checking = a.AddComponent<AnimationSoundEvent>().Set("soundEffects", new[] { checkedFx });
        var ignoring = b.AddComponent<AnimationSoundEvent>().Set("soundEffects", new[] { ignoredFx }).Set("ignoreFirstPlayCheck", true);
        a.SetActive(true);
        b.SetActive(true);
        // The first call of each component is the one that differs. The checked component ignores
        // it, the one with ignoreFirstPlayCheck plays, and the checked component's second call
        // plays.
        checking.PlaySoundFromAnimation(0);
        ignoring.PlaySoundFromAnimation(0);
        Assert.False(checkedFx.IsPlaying());
        Assert.True(ignoredFx.IsPlaying());
        checking.PlaySoundFromAnimation(0);
        Assert.True(checkedFx.IsPlaying());
    }

    [Fact]
    public void FootstepsAlternateAfterTheIntervalAndNeedVelocityAboveOne()
    {
        var go = Obj("Feet");
        SoundEffect left = Effect(Obj("L", go)), right = Effect(Obj("R", go));
        var feet = go.AddComponent<MovementSound>().Set("leftFootSound", left).Set("rightFootSound", right);
        go.SetActive(true);
        // A velocity of exactly 1 gives no step, so the threshold is strictly above 1.
        feet.StartCoroutine(feet.PlayFootstep(1f));
        Assert.False(left.IsPlaying());
        // Two calls at velocity 2 in the same frame give only the left foot, because the second
        // call falls inside the step interval. After 0.5 s the next step is the right foot.
        feet.StartCoroutine(feet.PlayFootstep(2f));
        feet.StartCoroutine(feet.PlayFootstep(2f));
        Assert.True(left.IsPlaying());
        Assert.False(right.IsPlaying());
        Host.Run(0.5f);
        feet.StartCoroutine(feet.PlayFootstep(2f));
        Assert.True(right.IsPlaying());
    }

    [Fact]
    public void TeleportSoundPlaysTwiceWithItsDelayOrOnceForASurface()
    {
        var go = Obj("Teleport");
        SoundEffect outside = Effect(Obj("Out", go)), cabin = Effect(Obj("Cabin", go));
        var teleport = go.AddComponent<TeleportSound>().Set("outsideSound", outside).Set("cabinSeatSound", cabin);
        go.SetActive(true);
        var source = outside.GetComponent<AudioSource>();
        double t0 = Now;
        teleport.PlayTeleportSound();
        Host.Step();
        // The outside sound starts within 0.15 s of the call and starts again between 0.2 and 0.35
        // s later. That second start time replaces the first on the same source.
        Assert.InRange(Host.PlayStart(source), t0, t0 + 0.15);
        Host.Run(0.25f);
        Assert.InRange(Host.PlayStart(source), t0 + 0.2, t0 + 0.35);
        Assert.False(cabin.IsPlaying());
        // A teleport to the same cabin-seat location plays the cabin sound and not the outside
        // pair.
        teleport.PlayTeleportWithSameTargetLocation(TeleportLocationSound.cabinSeat);
        Host.Step();
        Assert.True(cabin.IsPlaying());
    }

    [Fact]
    public void ReverbBypassAndSnapshotSwitch()
    {
        var go = Obj("Mix");
        var mixer = new AudioMixer(new string[0], "Calm", "Tense");
        go.AddComponent<SwitchToAudioSnapshot>().Set("snapshot", mixer.FindSnapshot("Tense")).Set("switchOnStart", true);
        var settings = go.AddComponent<ChangeAudioSourceSettings>().Set("source", go.AddComponent<AudioSource>());
        go.SetActive(true);
        // Before the first step the mixer is still on its first snapshot, "Calm". The switch to
        // "Tense" happens only once the step has run.
        Assert.Equal("Calm", Host.CurrentSnapshot(mixer).name);
        Host.Step();
        Assert.Equal("Tense", Host.CurrentSnapshot(mixer).name);
        settings.ChangeSettings(true);
        Assert.True(go.GetComponent<AudioSource>().bypassReverbZones);
    }

    /// <summary>
    /// Each stem sits in its own node with a 240 BPM, 8-beat loop, which is 8 × 60 / 240 = 2 s and
    /// matches the 2-second clip. Its two sources let one loop be scheduled while the other plays,
    /// and the base volume is 0.8 with fades of 1 s in and 2 s out.
    /// </summary>
    static MusicStem Stem(MusicManager music, int progress, bool dontLoop = false)
    {
        var node = Obj("Node" + progress, music.gameObject).AddComponent<MusicNode>();
        node.beatsPerMinute = 240;
        node.lengthInBeats = 8;
        node.activationProgress = progress;
        node.dontLoop = dontLoop;
        var go = Obj("Stem", node.gameObject);
        go.AddComponent<AudioSource>();
        go.AddComponent<AudioSource>();
        var stem = go.AddComponent<MusicStem>();
        stem.clip = Clip("stem", 2);
        stem.baseVolume = 0.8f;
        stem.fadeInTime = 1;
        stem.fadeOutTime = 2;
        stem.activationMoodMax = 1;
        return stem;
    }

    static AudioSource[] Sources(MusicStem stem) => stem.GetComponents<AudioSource>();

    [Fact]
    public void J37_MusicStartsTheNodeOfTheProgressOneSecondAhead()
    {
        var music = Obj("Music").AddComponent<MusicManager>();
        MusicStem first = Stem(music, 0), second = Stem(music, 1);
        music.scoreStingers = new[] { music.gameObject.AddComponent<AudioSource>() };
        music.scoreStingers[0].clip = Clip("stinger");
        var trigger = Obj("Trigger").AddComponent<MusicProgressTrigger>();
        (trigger.newProgress, trigger.delay, trigger.triggerWhenEnabled) = (1, 0.5f, true);
        music.gameObject.SetActive(true);
        trigger.gameObject.SetActive(true);
        Host.Step();
        // The node for progress 0 is scheduled to start at DSP time 1.0, one second ahead, and the
        // node for progress 1 stays silent.
        Assert.Equal(1.0, Host.PlayStart(Sources(first)[0]));
        Assert.False(second.playing);

        // After the trigger's 0.5 s delay, progress is 1. The next step schedules the second node
        // about one second ahead, at 1.5–1.52, while the first node fades below its full level of
        // 0.64.
        Host.Run(0.5f);
        Assert.Equal(1, music.progress);
        Host.Step();
        Assert.InRange(Host.PlayStart(Sources(second)[0]), 1.5, 1.52);
        Assert.True(Sources(first)[0].volume < 0.64f);
        music.PlayScoreStinger(0);
        Assert.True(music.scoreStingers[0].isPlaying);
    }

    [Fact]
    public void StemsAlternateTheirTwoSourcesLoopByLoopAndOneShotNodesStop()
    {
        var music = Obj("Music").AddComponent<MusicManager>();
        // The twin is a copy of the one-shot stem placed under the same node, so it shares that
        // node's dontLoop setting.
        MusicStem looping = Stem(music, 0), once = Stem(music, 0, dontLoop: true), twin = Object.Instantiate(once, once.transform.parent);
        music.gameObject.SetActive(true);
        Host.Step();
        Host.Run(2f);
        // The looping stem alternates sources at each 2-second loop: source 0 at 1.0, source 1 at
        // 3.0, then source 0 again at 5.0. The one-shot stems play one loop from 1.0 on source 0
        // only and then stop.
        Assert.Equal((1.0, 3.0), (Host.PlayStart(Sources(looping)[0]), Host.PlayStart(Sources(looping)[1])));
        Host.Run(2f);
        Assert.Equal(5.0, Host.PlayStart(Sources(looping)[0]));
        Assert.False(once.playing || twin.playing);
        Assert.False(Sources(once)[1].isPlaying);
        Assert.Equal(1.0, Host.PlayStart(Sources(twin)[0]));
    }

    [Fact]
    public void StemFadesFollowIntensityClampedToBaseVolumeSquared()
    {
        var music = Obj("Music").AddComponent<MusicManager>();
        var stem = Stem(music, 0);
        music.gameObject.SetActive(true);
        // Before the first step the source holds the base volume of 0.8. After it, the source
        // holds 0.8² = 0.64.
        Assert.Equal(0.8f, Sources(stem)[0].volume);
        Host.Step();
        Assert.Equal(0.64f, Sources(stem)[0].volume, 4);
        // Intensity 2 is above the stem's activationMoodMax of 1, so it fades out. The values fit
        // a linear rate of 0.64 / ... per second is not used; instead 0.64 − 0.5 × 0.5 = 0.39
        // after 0.5 s, and it is clamped at 0 after another second.
        music.SetIntensity(2);
        Host.Run(0.5f);
        Assert.Equal(0.39f, Sources(stem)[1].volume, 3);
        Host.Run(1f);
        Assert.Equal(0f, Sources(stem)[1].volume);
        // Back at intensity 1, it fades in at 1 / fadeInTime per second, so 0.3 s gives 0.3.
        music.SetIntensity(1);
        Host.Run(0.3f);
        Assert.Equal(0.3f, Sources(stem)[0].volume, 3);
    }

    [Fact]
    public void J38_MachineSoundsFollowRevsReverseAndButtons()
    {
        var go = Obj("Machine");
        // Idle, revs and alarm sources are given playOnAwake and loop so that they play from load.
        // The motor and drill sources start silent and are driven by buttons.
        AudioSource Src(bool loopFromLoad = false) { var s = go.AddComponent<AudioSource>(); s.clip = Clip("c"); s.playOnAwake = s.loop = loopFromLoad; return s; }
        var engine = go.AddComponent<EngineSounds>();
        AudioSource idle = engine.idleSource = Src(true), revs = engine.revsSource = Src(true);
        var alarm = go.AddComponent<ReverseAlarmSound>();
        var siren = alarm.alarmSource = Src(true);
        var m = go.AddComponent<UtilityMotorSounds>();
        AudioSource motor = m.motorLoopSource = Src(), motorStop = m.motorStopSource = Src(), drill = m.drillLoopSource = Src(), drillStop = m.drillStopSource = Src();
        go.SetActive(true);
        Host.Step();
        Assert.True(idle.isPlaying && revs.isPlaying && siren.isPlaying && !motor.isPlaying);
        // While revs are 0, holding Jump leaves the motor loop silent, holding Fire1 starts the
        // drill loop, and the alarm source is muted. Releasing Fire1 swaps the drill loop for its
        // stop sound.
        alarm.reverse = true;
        Host.PressButton("Jump");
        Host.PressButton("Fire1");
        Host.Step();
        Assert.True(siren.mute);
        Assert.False(motor.isPlaying);
        Assert.True(drill.isPlaying);
        Host.ReleaseButton("Fire1");
        Host.Step();
        Assert.True(!drill.isPlaying && drillStop.isPlaying);

        // With revs at 0.8, both engine pitches are 1.8, which fits 1 + revs. The revs source is
        // at full volume and unmuted, the alarm is unmuted, and Jump now starts the motor loop.
        engine.revs = 0.8f;
        Host.PressButton("Jump");
        Host.Step();
        Assert.Equal((1.8f, 1.8f, 1f, false, false), (idle.pitch, revs.pitch, revs.volume, revs.mute, siren.mute));
        Assert.True(motor.isPlaying);
        Host.ReleaseButton("Jump");
        Host.Step();
        Assert.True(!motor.isPlaying && motorStop.isPlaying);
    }
}
