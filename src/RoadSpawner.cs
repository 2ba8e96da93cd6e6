/*
 * The first time an area in the Player group enters, this asks the exported spawner to run
 * SpawnObject deferred; setting times to 1 blocks any later spawn.
 */
using Godot;

public partial class RoadSpawner : Area2D
{
    int times = 0;
    [Export] private spawningComponent spawner;
    private void OnAreaEnterSignal(Node area)
    {
        if(times==0)
        {
        if (area.IsInGroup("Player"))
        {
            times=1;
            spawner.CallDeferred("SpawnObject");

        }
        }
        

    }
    


    

    public override void _Ready()
    {
        AreaEntered += OnAreaEnterSignal;
        
    }
}
