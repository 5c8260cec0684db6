// Stand-in for the iTween tweening library (outside code): the one easing the loading screen calls.
public class iTween
{
    public static float linear(float start, float end, float value)
    {
        return start + (end - start) * value;
    }
}
