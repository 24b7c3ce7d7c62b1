using System;
using System.Collections;

/// <summary>
/// An animation made when the queue reaches it (so it starts from the board as it is then).
/// </summary>
public class ExecAnim : IQualeniaAnim
{
    private Func<IQualeniaAnim> mFactory;

    public ExecAnim(Func<IQualeniaAnim> factory)
    {
        mFactory = factory;
    }

    public IEnumerator Play(QualeniaAnimHelper helper)
    {
        IQualeniaAnim anim = mFactory();
        if (anim != null)
        {
            yield return helper.StartCoroutine(anim.Play(helper));
        }
    }
}
