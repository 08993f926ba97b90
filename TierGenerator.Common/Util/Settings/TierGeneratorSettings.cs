/*
 * Holds the generator's settings as plain properties, which the settings helper fills from an XML
 * file and writes back to it. Each folder setting has two properties: the PathText one keeps the
 * value as written in the file, and the Path one keeps the resolved path. Setting DalDialect also
 * sets DalDialectEnum, and Cultures never returns null.
 */
using System;
using TierGenerator.Common.Util.ISql;

namespace TierGenerator.Common.Util.Settings
{
    public class TierGeneratorSettings
    {
        private bool _isDebug;
        private string _solution;
        private string _dalDialect;
        private DalDialectEnum _dalDialectEnum;
        private string _slnPath;
        private string _slnPathText;
        private string _tierModelPath;
        private string _tierModelPathText;
        private string _modelPath;
        private string _modelPathText;
        private string _iDalPath;
        private string _iDalPathText;
        private string _dalPath;
        private string _dalPathText;
        private string _bllPath;
        private string _bllPathText;
        private string[] _cultures;
        private string _resGenPath;

        public bool IsDebug
        {
            get { return _isDebug; }
            set { _isDebug = value; }
        }

        public string Solution
        {
            get { return _solution; }
            set { _solution = value; }
        }

        public string DalDialect
        {
            get { return _dalDialect; }
            set
            {
                _dalDialect = value;
                // Both sides are lowercased, so any casing matches: "MSSQL" or "mssql" sets
                // MS_SQL. A value matching neither name leaves DalDialectEnum at whatever it held
                // before, and a null value throws on ToLower.
                if (_dalDialect.ToLower() == "MsSQL".ToLower())
                {
                    DalDialectEnum = DalDialectEnum.MS_SQL;
                }
                else if (_dalDialect.ToLower() == "MsAccess".ToLower())
                {
                    DalDialectEnum = DalDialectEnum.MS_ACCESS;
                }
            }
        }

        public DalDialectEnum DalDialectEnum
        {
            get { return _dalDialectEnum; }
            set { _dalDialectEnum = value; }
        }

        /// <summary>
        /// Resolved form of SolutionPathText, with "(local)", doubled backslashes and folder\..\
        /// steps replaced by the helper. Only the Text version is written when saving.
        /// </summary>
        public string SolutionPath
        {
            get { return _slnPath; }
            set { _slnPath = value; }
        }

        public string SolutionPathText
        {
            get { return _slnPathText; }
            set { _slnPathText = value; }
        }

        public string TierModelPath
        {
            get { return _tierModelPath; }
            set { _tierModelPath = value; }
        }

        public string TierModelPathText
        {
            get { return _tierModelPathText; }
            set { _tierModelPathText = value; }
        }

        public string ModelPath
        {
            get { return _modelPath; }
            set { _modelPath = value; }
        }

        public string ModelPathText
        {
            get { return _modelPathText; }
            set { _modelPathText = value; }
        }

        public string IDalPath
        {
            get { return _iDalPath; }
            set { _iDalPath = value; }
        }

        public string IDalPathText
        {
            get { return _iDalPathText; }
            set { _iDalPathText = value; }
        }

        public string DalPath
        {
            get { return _dalPath; }
            set { _dalPath = value; }
        }

        public string DalPathText
        {
            get { return _dalPathText; }
            set { _dalPathText = value; }
        }

        public string BllPath
        {
            get { return _bllPath; }
            set { _bllPath = value; }
        }

        public string BllPathText
        {
            get { return _bllPathText; }
            set { _bllPathText = value; }
        }

        /// <summary>
        /// On read, a null array is replaced with an empty one and kept, so callers such as the
        /// string.Join in SaveSettings never get null, even after Cultures is set to null.
        /// </summary>
        public string[] Cultures
        {
            get
            {
                if (_cultures == null)
                {
                    _cultures = new string[] { };
                }
                return _cultures;
            }
            set { _cultures = value; }
        }

        public string ResGenPath
        {
            get { return _resGenPath; }
            set { _resGenPath = value; }
        }

        /// <summary>
        /// Chains to the other constructor with debug off. Every other setting starts at null, or
        /// at the enum default, until set.
        /// </summary>
        public TierGeneratorSettings() : this(false) { }

        /// <summary>
        /// The parameter has the same name as the field, so this._isDebug is needed to reach the
        /// field instead of assigning the parameter to itself.
        /// </summary>
        public TierGeneratorSettings(bool _isDebug)
        {
            this._isDebug = _isDebug;
        }
    }
}
