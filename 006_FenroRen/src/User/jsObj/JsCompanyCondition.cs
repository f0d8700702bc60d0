/*
 * Carries company search criteria (name, contact person, phone, id) together with paging settings.
 * Every property simply reads or writes its private field without validation.
 */
namespace FenroRen.User.jsObj
{
    public class JsCompanyCondition
    {
        private string _companyName;
        public string CompanyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }

        private string _contractPerson;
        /// <summary>
        /// The property name differs from its backing field, so anything binding by property name
        /// must use ContractPersoon as written.
        /// </summary>
        public string ContractPersoon
        {
            get { return _contractPerson; }
            set { _contractPerson = value; }
        }

        private string _phone;
        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        private int _companyId;
        public int CompanyId
        {
            get { return _companyId; }
            set { _companyId = value; }
        }

        /// <summary>
        /// Left unset, page size and page number both stay 0, the default for int fields.
        /// </summary>
        private int _pageSize;
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        private int _pageNo;
        public int PageNo
        {
            get { return _pageNo; }
            set { _pageNo = value; }
        }
    }
}
