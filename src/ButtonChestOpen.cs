/*
 * Animates a chest that falls onto a fixed Y and then opens when the player holds a touch button
 * long enough. For the first 0.4 s the chest falls; when it lands, a sound plays, five smoke nodes
 * appear and another button is shown 0.3 s later. After that, holding TouchButton shakes the chest
 * harder and fades in two overlay nodes. Releasing before 1.5 s resets the shake. Holding to the
 * end starts the item wheel's lottery, swaps in the opened chest and plays a light flash. The
 * flags isMoving, isShaking, isCompleted and the two openLight flags decide what _Process does on
 * each frame.
 */
using System;
using Godot;

public partial class ButtonChestOpen : TouchScreenButton
{
    // Экспортируемые ноды Godot
    [Export] public AudioStreamPlayer2D openingAudio;
    [Export] public AudioStreamPlayer2D openingAudio2;
    [Export] public AudioStreamPlayer2D stopAudio;
    [Export] public AudioStreamPlayer2D LootBoxFall;
    [Export] public Node2D TargetNode;
    [Export] public Node2D OpenedChest;
    [Export] public TouchScreenButton TouchButton;
    [Export] public Node2D FadingNode1;
    [Export] public Node2D FadingNode2;
    [Export] public Node2D openLight;
    /// <summary>
    /// This is the rest point that shake offsets are added to and that StopShaking restores; it is
    /// updated to the landed position when the fall ends.
    /// </summary>
    private Vector2 originalPosition;
    private RandomNumberGenerator rng = new();
    private bool isShaking = false;
    private bool isCompleted = false;
    /// <summary>
    /// It starts true so the fall runs first; both press handlers ignore input until it clears.
    /// </summary>
    private bool isMoving = true;
    private float shakeStrengthMax = 5f;
    private double shakeDuration = 1.5;
    private double holdTime = 0;
    private float moveTime = 0f;
    private float moveDuration = 0.4f;
    private Vector2 startPosition;
    /// <summary>
    /// Only Y is animated toward this value; X stays at startPosition.X.
    /// </summary>
    private float targetY = 47.619f;
    private float openLightFadeTime = 0f;
    private bool isOpenLightFadingIn = false;
    private bool isOpenLightFadingOut = false;
    [Export] public Node2D smoke1;
    [Export] public Node2D smoke2;
    [Export] public Node2D smoke3;
    [Export] public Node2D smoke4;
    [Export] public Node2D smoke5;
    [Export]public TouchScreenButton button;
    [Export] private RandomItemWheel randomItemWheel;

    public override void _Ready()
    {
        if (TargetNode != null)
        {
            originalPosition = TargetNode.Position;
            startPosition = TargetNode.Position;
        }

        if (FadingNode1 != null)
            FadingNode1.Modulate = new Color(1, 1, 1, 0); // прозрачный

        if (FadingNode2 != null)
            FadingNode2.Modulate = new Color(1, 1, 1, 0); // прозрачный

        if (TouchButton != null)
        {
            TouchButton.Pressed += () => StartShaking();
            TouchButton.Released += () => StopShaking();
        }

        if (openLight != null)
            openLight.Modulate = new Color(1, 1, 1, 0);
    }

    /// <summary>
    /// An async void method that waits on a 0.3 s scene tree timer before showing the button; it is
    /// called once, when the fall finishes.
    /// </summary>
    private async void ButtonEnable()
    {
        await ToSignal(GetTree().CreateTimer(0.3f), "timeout");
        button.Visible = true;
    }

    public override void _Process(double delta)
    {
        if (isMoving && TargetNode != null)
        {
            moveTime += (float)delta;
            // Example: with moveDuration 0.4, after 0.2 s t is 0.5, so Y is halfway between the
            // start and 47.619.
            float t = Mathf.Clamp(moveTime / moveDuration, 0f, 1f);
            TargetNode.Position = new Vector2(
                startPosition.X,
                Mathf.Lerp(startPosition.Y, targetY, t)
            );

            if (t >= 1f)
            {
                isMoving = false;
                // The landed position becomes the shake origin, so the chest jitters around the
                // ground spot instead of its starting height.
                originalPosition = TargetNode.Position;

                LootBoxFall.Play();

                // Включаем дым
                smoke1.Visible = true;
                smoke2.Visible = true;
                smoke3.Visible = true;
                smoke4.Visible = true;
                smoke5.Visible = true;
                ButtonEnable();
            }
        }
        else
        {
            if (isShaking && TargetNode != null)
            {
                // The cap keeps strength and alpha from exceeding their maximums while the button
                // is still held.
                holdTime = Math.Min(holdTime + delta, shakeDuration);

                // Интенсивность тряски растёт
                float strength = (float)(holdTime / shakeDuration * shakeStrengthMax);
                // Example: after a 0.75 s hold, strength is 0.75 / 1.5 * 5 = 2.5, so each axis is
                // offset by a random value in [-2.5, 2.5].
                TargetNode.Position = originalPosition + new Vector2(
                    rng.RandfRange(-strength, strength),
                    rng.RandfRange(-strength, strength)
                );

                float alpha = (float)(holdTime / shakeDuration);

                // прогресс подсветки FadingNode1
                Color node1Color = new Color(1f + alpha * 0.5f, 1f, alpha * 0.5f, alpha); // Светлее

                // прогресс проявления FadingNode2 (остается белым)
                Color node2Color = new Color(1f, 1f, 1f, alpha);

                if (FadingNode1 != null)
                    FadingNode1.Modulate = node1Color;
                if (FadingNode2 != null)
                    FadingNode2.Modulate = node2Color;

                // CompleteShaking clears isShaking, so this runs only once.
                if (holdTime >= shakeDuration)
                {
                    CompleteShaking();
                }
            }
            // --- Анимация подсветки OpenLight ---
            if (isOpenLightFadingIn)
            {
                openLightFadeTime += (float)delta;
                float t = Mathf.Clamp(openLightFadeTime / 0.3f, 0f, 1f);
                openLight.Modulate = new Color(1, 1, 1, t);

                if (t >= 1f)
                {
                    isOpenLightFadingIn = false;
                    openLightFadeTime = 0f;
                    isOpenLightFadingOut = true;
                }
            }

            if (isOpenLightFadingOut)
            {
                openLightFadeTime += (float)delta;
                // The fade-out runs over 1 s, then alpha is forced to exactly 0.
                float t = Mathf.Clamp(openLightFadeTime / 1f, 0f, 1f);
                openLight.Modulate = new Color(1, 1, 1, 1f - t);

                if (t >= 1f)
                {
                    isOpenLightFadingOut = false;
                    openLight.Modulate = new Color(1, 1, 1, 0f);
                }
            }
        }
    }

    private void StartShaking()
    {
        // Presses during the fall or after opening are ignored.
        if (isCompleted || isMoving) return;
        isShaking = true;
        if (openingAudio != null) openingAudio.Play();
        if (openingAudio2 != null) openingAudio2.Play();
    }

    private void StopShaking()
    {
        if (isCompleted || isMoving) return;
        isShaking = false;
        // An early release resets progress, so the next press starts again at zero strength and
        // zero alpha.
        holdTime = 0;
        if (TargetNode != null)
            TargetNode.Position = originalPosition;

        // Сбросить альфу обоих спрайтов
        if (FadingNode1 != null)
            FadingNode1.Modulate = new Color(1, 1, 1, 0);
        if (FadingNode2 != null)
            FadingNode2.Modulate = new Color(1, 1, 1, 0);

        if (openingAudio != null) openingAudio.Stop();
        if (openingAudio2 != null) openingAudio2.Stop();
        if (stopAudio != null)
        {
            stopAudio.VolumeDb = 0;
            stopAudio.Play();
        }
    }

    private void CompleteShaking()
    {
        isCompleted = true;
        isShaking = false;
        randomItemWheel.ActivateLottery();

        // Показываем открытый сундук
        OpenedChest.Visible = true;

        if (openingAudio != null && !openingAudio.Playing) openingAudio.Play();
        // At -80 dB the stop sound and the second opening sound become inaudible, while the first
        // opening sound keeps playing or is restarted.
        if (stopAudio != null)stopAudio.VolumeDb = -80;
        if (openingAudio2 != null)openingAudio2.VolumeDb = -80;
        // Скрываем закрытый сундук и кнопку
        if (TargetNode != null) TargetNode.Visible = false;
        if (TouchButton != null) TouchButton.Visible = false;

        if (openLight != null)
        {
            // The flash starts only when openLight is assigned, since _Process writes to openLight
            // without a null check.
            isOpenLightFadingIn = true;
            openLightFadeTime = 0f;
        }
    }
}
