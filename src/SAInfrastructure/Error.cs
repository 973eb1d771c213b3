namespace FenbeRex.SAInfrastructure.Error
{
    /// <summary>
    /// Outcome of an infrastructure call; a new one reports success.
    /// </summary>
    public class Error
    {
        public bool Success { get; set; } = true;
    }
}
