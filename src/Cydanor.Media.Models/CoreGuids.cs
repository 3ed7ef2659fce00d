/*
 * Fixed Guid values named for the root and the clients and templates folders, exposed as static
 * readonly fields.
 */
using System;

namespace Cydanor.Media.Models
{
    public class CoreGuids
    {
        public static readonly Guid Root = new Guid("0000db5c-3474-4dee-a7e8-8768aad9b32c");
        public static readonly Guid ClientsFolder = new Guid("5be78804-0e37-4140-8407-74a2b3ec7b9d");
        public static readonly Guid TemplatesFolder = new Guid("3c6af5c9-a73c-403d-97e6-6168d6aad111");
    }
}
