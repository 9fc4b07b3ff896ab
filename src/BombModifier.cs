/*
 * Bomb modifier costing 70; its only change to the base behaviour is asking for extra objects to
 * be spawned at the start.
 */
using Storm.Jacks.Common.Modifiers;
using Storm.Jacks.Modifiers;

public class BombModifier : Modifier
{

    public override string Name
    {
        get { return "Bomb"; }
    }

    public override short Cost
    {
        get { return 70; }
    }

    public override ModifierType ModType
    {
        get { return ModifierType.bomb; }
    }

    public override bool ShouldSpawnAdditionalObjectsAtStart()
    {
        return true;
    }

}
