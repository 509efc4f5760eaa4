namespace IntegrationService.Model
{
    /// <summary>
    /// Marker for every record the sync moves: queue and history rows, HR DTOs and SH types.
    /// </summary>
    public interface IDTO
    {
    }
}
