namespace UploadToVI.Metrics
{
    /// <summary>   Attribute containing Customer Experience Engineering (CEE) metrics information.     </summary>
    [System.AttributeUsage(
        System.AttributeTargets.Assembly | System.AttributeTargets.Module | System.AttributeTargets.Class |
        System.AttributeTargets.Constructor |
        System.AttributeTargets.Method |
        System.AttributeTargets.Property, AllowMultiple = true,
        Inherited = true)]
    public class MetricsAttribute : System.Attribute
    {
        /// <summary>
        /// AllowMultiple lets one target carry several markers, each with its own values. Inherited
        /// lets derived classes and overridden members report their base's markers when attributes
        /// are read with inheritance.
        /// </summary>
        private string mstrApplicationID;
        /// <summary>
        /// Each string stays null unless set as a named argument where the marker is applied,
        /// because no constructor fills them.
        /// </summary>
        private string mstrArea;
        private string mstrFunction;
        private string mstrAction;
        private string mstrResult;
        /// <summary>
        /// Nullable so that an unset aggregation kind stays null, distinct from every
        /// AggregationType value.
        /// </summary>
        private AggregationType? mmetType;

        /// <summary>   Gets or sets the application ID.  </summary>
        /// <value> The application ID. </value>
        public string ApplicationID
        {
            get { return this.mstrApplicationID; }
            set { this.mstrApplicationID = value; }
        }
        /// <summary>   Gets or sets the Area this module belongs to.   </summary>
        /// <value> Area. </value>
        public string Area
        {
            get { return this.mstrArea; }
            set { this.mstrArea = value; }
        }
        /// <summary>   Gets or sets which Function the module belongs to.    </summary>
        /// <value> The function. </value>
        public string Function
        {
            get { return this.mstrFunction; }
            set { this.mstrFunction = value; }
        }
        /// <summary>   Gets or sets the action.    </summary>
        /// <value> The action. </value>
        public string Action
        {
            get { return this.mstrAction; }
            set { this.mstrAction = value; }
        }
        /// <summary>   Gets or sets the result data.   </summary>
        /// <value> The result. </value>
        public string Result
        {
            get { return this.mstrResult; }
            set { this.mstrResult = value; }
        }
        /// <summary>   Gets or sets the type of the aggregation.   </summary>
        /// <value> The type of the aggregation. </value>
        public AggregationType? AggregationType
        {
            get { return this.mmetType; }
            set { this.mmetType = value; }
        }
    }
}
