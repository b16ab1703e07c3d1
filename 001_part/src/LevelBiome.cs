public enum LevelBiome
{
}
