/*
 * Runs a timed random pick among the exported clothes nodes. ActivateLottery chooses the final
 * index up front and starts a repeating timer whose ticks flash random decoys. When the shuffle
 * time is reached, the chosen item is shown and passed to Shop.unlockhat, and endGamble shows
 * smoke, hides the items and frees this node's parent.
 */
using Godot;

public partial class RandomItemWheel : Sprite2D
{
    [Export] public Node2D[] clothes;
    [Export] public Node2D pulseTarget;
    private Timer shuffleTimer;
    private float elapsed = 0f;
    private float shuffleDuration = 3.5f;
    private float shuffleInterval = .1f;
    [Export] public AudioStreamPlayer2D spinAudio;
    [Export] public AudioStreamPlayer2D prizeAudio;
    [Export] public AudioStreamPlayer2D smoke;
    private int realIndex; 
    private bool isLotteryActive = false;
    private bool isRevealing = false;
    [Export] public Node2D smoke1;
    [Export] public Node2D smoke2;
    [Export] public Node2D smoke3;
    [Export] public Node2D smoke4;
    [Export] public Node2D smoke5;

    public override void _Ready()
    {
        // Ukryj wszystkie kawałki na start
        foreach (var cloth in clothes)
        {
            cloth.Visible = false;
        }

        // Resetuj jasność
        if (pulseTarget != null)
            pulseTarget.Modulate = new Color(1, 1, 1, 1);
    }

    public override void _Process(double delta)
    {
        if (!isLotteryActive || pulseTarget == null)
            return;

        if (isRevealing)
        {
            float current = pulseTarget.Modulate.A;
            float target = 1f;
            // Raises alpha by two per second, capped at 1, so a fade from 0 takes half a second.
            float step = (float)delta * 2f;
            
            if (current < target)
            {
                float newAlpha = Mathf.Min(current + step, target);
                SetAlpha(pulseTarget, newAlpha);
            } 
        }
    }



    public void ActivateLottery()
    {

        // An empty array would give RandRange an upper bound of -1, and the active flag blocks a
        // second shuffle while one runs.
        if (clothes.Length == 0 || isLotteryActive)
        {

            return;
        }

        isLotteryActive = true;
        elapsed = 0f;
        // The int overload includes both bounds, so every clothes index can be chosen.
        realIndex = GD.RandRange(0, clothes.Length - 1);

        GD.Print("Lottery started! Final index will be: " + realIndex);

        // Uruchom Timer
        shuffleTimer = new Timer();
        shuffleTimer.WaitTime = shuffleInterval;
        shuffleTimer.OneShot = false;
        AddChild(shuffleTimer);
        shuffleTimer.Timeout += () => OnShuffleTick();
        shuffleTimer.Start();
    }

    private void OnShuffleTick()
    {
        // Time is counted in ticks multiplied by the interval, not in real time; at 0.1 and 3.5
        // the reveal comes near the 35th tick.
        elapsed += shuffleInterval;

        if (elapsed >= shuffleDuration)
        {
            // Zakończ losowanie
            shuffleTimer.Stop();
            shuffleTimer.QueueFree();

            // Ukryj wszystko, pokaż prawdziwy fragment
            foreach (var cloth in clothes) cloth.Visible = false;
            clothes[realIndex].Visible = true;
            isRevealing = true;

            GD.Print("Final item revealed: " + realIndex);
            // Passes a one-based number, so index 0 becomes 1.
            Shop.unlockhat(realIndex+1);
            isLotteryActive = false;
            endGamble();
        }
        else
        {
            // Czyścimy widoczność
            foreach (var cloth in clothes) cloth.Visible = false;
            spinAudio.Play();

            // Losujemy fałszywy fragment
            int fakeIndex = GD.RandRange(0, clothes.Length - 1);
            clothes[fakeIndex].Visible = true;
            prizeAudio.Play();
        }
    }

    public async void endGamble()
    {
        await ToSignal(GetTree().CreateTimer(1.5f), SceneTreeTimer.SignalName.Timeout);
        smoke1.Visible = true;
        smoke2.Visible = true;
        smoke3.Visible = true;
        smoke4.Visible = true;
        smoke5.Visible = true;
        smoke.Play();
        foreach(var item in clothes)
        {
            item.Visible = false;
        }
        await ToSignal(GetTree().CreateTimer(1.0f), SceneTreeTimer.SignalName.Timeout);
        // Freeing the parent also removes this wheel, which is its child.
        GetParent().QueueFree();
    }

    private void SetAlpha(Node2D node, float alpha)
    {
        // Color is a struct, so the copy is changed and then assigned back.
        Color color = node.Modulate;
        color.A = alpha;
        node.Modulate = color;
    }
    
}
