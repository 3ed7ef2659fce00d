/*
 * Record whose constructor assigns one fixed Id, so every instance shares the same key; it also
 * holds core and custom version numbers.
 */
using System;

namespace Cydanor.Media.Models
{
    public class DatabaseVersion
    {
        public DatabaseVersion()
        {
            Id = new Guid("72ADFE3B-9EEE-4EF9-BD28-5E06958583C5");
        }

        public Guid Id { get; set; }
        public int Core { get; set; }
        public int Custom { get; set; }
    }
}
