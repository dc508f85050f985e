/// <summary>
/// A skill clock's listener: the seconds left on each tick, the clock's id when it ends.
/// </summary>
public delegate void SkillTimeDelegate(float time);
