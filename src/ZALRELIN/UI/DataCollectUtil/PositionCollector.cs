/*
 * Three small read-only records. Each passes a node name to CollectDataBase and keeps one string
 * given at construction: a position, an import app position or an examination rate. None checks
 * its arguments, so a null or empty string is stored and returned as is.
 */
using System;
using System.Windows.Forms;

namespace ZALRELIN.UI.DataCollectUtil
{
    public class PositionInfo : CollectDataBase
    {
        private String _position;

        public PositionInfo(String nodeName, String position)
            : base(nodeName)
        {
            _position = position;
        }

        public String Position
        {
            get
            {
                return _position;
            }
        }
    }

    public class ImportAppPositionInfo : CollectDataBase
    {
        private String importAppPosition;

        /// <summary>
        /// The constructor parameter is named position but fills ImportAppPosition, the only value
        /// this type returns.
        /// </summary>
        public ImportAppPositionInfo(String nodeName, String position)
            : base(nodeName)
        {
            importAppPosition = position;
        }

        public String ImportAppPosition
        {
            get
            {
                return importAppPosition;
            }
        }
    }

    public class ExaminationRateInfo : CollectDataBase
    {
        private String _examinationRate;

        public ExaminationRateInfo(String nodeName, String examinationRate)
            : base(nodeName)
        {
            _examinationRate = examinationRate;
        }

        public String ExaminationRate
        {
            get
            {
                return _examinationRate;
            }
        }
    }
}
