/*
 * Bundles an open file stream with a file name and integer id.
 */
using System.IO;

namespace BelriTia
{
    public struct SemaDesc
    {
        public FileStream fs;
        public string fn;
        public int id;
    }
}
