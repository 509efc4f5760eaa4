using System;

namespace IntegrationService.Model.HR
{
    /// <summary>
    /// An HR record; ISGGuid holds the id the SH side gave it on insert.
    /// </summary>
    public interface IHRDTO : IDTO
    {
        Guid? ISGGuid { get; set; }
    }
}
