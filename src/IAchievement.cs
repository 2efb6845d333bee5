/// <summary>
/// Contract for an achievement object with three parameterless methods: Init, OnDestroy and
/// Process.
/// </summary>
public interface IAchievement
{
    void Init();
    void OnDestroy();

    void Process();
}
