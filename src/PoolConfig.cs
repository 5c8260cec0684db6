[System.Serializable]
public class PoolConfig {
    public string key;
    public string path;
    public int count;
}
