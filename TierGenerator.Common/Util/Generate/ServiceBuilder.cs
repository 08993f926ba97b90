/*
 * Drives one code-generation run from a tier XML model file. It reads the root Namespace attribute
 * and has TierModelBuilder parse the file into a TierModel. It then passes that same model, in the
 * order shown, to the model, resource, data-access-interface and business-logic generators. Last,
 * it picks a data-access generator by the configured dialect, MS SQL or MS Access. With any other
 * dialect, no data-access code is produced. Settings are fixed at construction and are only read
 * afterwards.
 */
using System.Xml;
using TierGenerator.Common.Util.Settings;
using TierGenerator.Common.Util.Generate.XmlModel;
using TierGenerator.Common.Util.ISql;
using TierGenerator.Common.Util.MsSql;
using TierGenerator.Common.Util.MsAccess;

namespace TierGenerator.Common.Util.Generate
{
    public class ServiceBuilder
    {
        #region Fields

        TierGeneratorSettings _settings;

        string _namespace;

        #endregion

        #region Properties

        public TierGeneratorSettings Settings
        {
            get { return _settings; }
        }

        public string Namespace
        {
            get { return _namespace; }
            set { _namespace = value; }
        }

        #endregion

        #region Constructors

        public ServiceBuilder(TierGeneratorSettings _settings)
        {
            this._settings = _settings;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The file is loaded here only to read Namespace, and TierModelBuilder.Parse loads it
        /// again. A missing file therefore fails at this Load before Parse runs its own existence
        /// check.
        /// </summary>
        public void GenerateService(string xmlModelPath)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(xmlModelPath);

            XmlNode documentElement = xmlDocument.DocumentElement;
            // A root element without a Namespace attribute gives a null attribute here, and this
            // line throws a NullReferenceException.
            Namespace = documentElement.Attributes["Namespace"].Value;

            #region Xml Builder

            TierModelBuilder tierModelBuilder = new TierModelBuilder(Settings, xmlModelPath);
            tierModelBuilder.Parse();

            #endregion

            #region Model Builder

            ObjectGenerate.Model.ModelBuilder modelBuilder = new ObjectGenerate.Model.ModelBuilder(tierModelBuilder.TierModel);
            modelBuilder.Generate();

            #endregion
            
            #region Model Resource Builder

            ObjectGenerate.Model.ModelResourceBuilder modelResourceBuilder = new ObjectGenerate.Model.ModelResourceBuilder(tierModelBuilder.TierModel);
            modelResourceBuilder.Generate();

            #endregion

            #region IDal Builder

            ObjectGenerate.IDal.IDalBuilder dalInterfaceBuilder = new ObjectGenerate.IDal.IDalBuilder(tierModelBuilder.TierModel);
            dalInterfaceBuilder.Generate();

            #endregion

            #region Bll Builder

            ObjectGenerate.BusinessLogic.BllBuilder businessLogicBuilder = new ObjectGenerate.BusinessLogic.BllBuilder(tierModelBuilder.TierModel);
            businessLogicBuilder.Generate();

            #endregion
            
            #region Dal

            // The dialect decides which DalBuilder class writes the data layer. Both kinds are
            // built from the same TierModel as the earlier generators.
            if (Settings.DalDialectEnum == DalDialectEnum.MS_SQL)
            {
                MsSql.ObjectGenerate.DalBuilder dalBuilder = new MsSql.ObjectGenerate.DalBuilder(tierModelBuilder.TierModel);
                dalBuilder.Generate();
            }
            else if (Settings.DalDialectEnum == DalDialectEnum.MS_ACCESS)
            {
                MsAccess.ObjectGenerate.DalBuilder dalBuilder = new MsAccess.ObjectGenerate.DalBuilder(tierModelBuilder.TierModel);
                dalBuilder.Generate();
            }

            #endregion
        }
        
        #endregion
    }
}
