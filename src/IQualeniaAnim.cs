using System.Collections;

/// <summary>
/// One step of the board's animation queue: it plays as a coroutine and ends with it.
/// </summary>
public interface IQualeniaAnim
{
    IEnumerator Play(QualeniaAnimHelper helper);
}
