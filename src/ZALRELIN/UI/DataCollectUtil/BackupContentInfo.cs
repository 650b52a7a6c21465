/*
 * Holds a backup content string for a named node: the node name goes to CollectDataBase, and the
 * string is stored as given and exposed read-only.
 */
using System;
using System.Windows.Forms;

namespace ZALRELIN.UI.DataCollectUtil
{
    public class BackupContentInfo : CollectDataBase
    {
        private String _backupContent;
        public BackupContentInfo(String nodeName, String backupContent)
            : base(nodeName)
        {
            _backupContent = backupContent;
        }
        public String BackupContent
        {
            get
            {
                return _backupContent;
            }
        }

    }
}
