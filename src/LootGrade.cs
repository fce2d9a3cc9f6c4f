/// <summary>
/// The loot tables of ItemDatabaseManager.
/// </summary>
public enum LootGrade
{
    common,
    uncommon,
    rare
}
