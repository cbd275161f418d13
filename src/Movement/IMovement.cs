namespace Movement
{
    /// <summary>
    /// Marks a movement script, so Player finds whichever one its object carries.
    /// </summary>
    public interface IMovement
    {
    }
}
