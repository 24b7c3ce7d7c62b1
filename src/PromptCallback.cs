/// <summary>
/// A prompt's answer: the index of the chosen item, -1 for cancel.
/// </summary>
public delegate void PromptCallback(object data, int result);
