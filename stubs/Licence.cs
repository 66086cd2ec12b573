// Stand-in for the product's licence server, which can't be had. It always refuses: no access
// control is granted in any financial year.
using Jalsano.WebLicense;

namespace Jalsano
{
    public class ApplicationHelper
    {
        private static readonly ApplicationHelper current = new ApplicationHelper();
        private readonly License license = new License();

        public static ApplicationHelper Current
        {
            get { return current; }
        }

        public License License
        {
            get { return license; }
        }
    }

    public class License
    {
        private readonly FeatureIndex features = new FeatureIndex();

        public FeatureIndex Features
        {
            get { return features; }
        }
    }

    public class FeatureIndex
    {
        private readonly FeatureSet refused = new FeatureSet();

        public FeatureSet this[string financialYear]
        {
            get { return refused; }
        }
    }

    public class FeatureSet
    {
        private readonly AccessIndex accessControls = new AccessIndex();

        public AccessIndex AccessControls
        {
            get { return accessControls; }
        }
    }

    public class AccessIndex
    {
        public bool this[Access access]
        {
            get { return false; }
        }
    }
}

namespace Jalsano.WebLicense
{
    public enum Access
    {
        ImportFVUImportAdmin,
        ImportFVU,
        DedFBTPayment,
        PayContractorOptions,
        PayRentOptions,
        PayCommisionOptions,
        DedNonSalPayment,
        DedSalPayment,
        ChallanPreparation26Q,
        ChallanPreparation24Q,
        ExportReportBulkChallan,
        ExportReportchallan,
        ChallanPreparation27Q,
        Form24Q,
        Form26Q,
        Form27Q,
        Form27EQ,
        EnableTCS
    }
}
