/// <summary>
/// A soldier is an enemy, so GetComponent&lt;EnemyScript&gt;() finds it too.
/// </summary>
public class EnemySoldierScript : EnemyScript {
}
