/*
 * Defines a workflow activity that only carries descriptive data for one process step: a short
 * description, details, a tooltip, an integer sequence and two strings holding lists separated by
 * ';'. Each value lives in a registered workflow dependency property behind a plain CLR wrapper.
 * The attributes make these values show in the designer's property grid and get written into the
 * workflow markup. The class has no execution logic of its own. BlueprintProcessActivityNode
 * copies these values out, splitting the two list strings on ';', to build the dependency graph.
 */
using System.Workflow.ComponentModel;
using System.ComponentModel;

namespace Microsoft.SoftwareFactories.Blueprints
{
    public class BlueprintProcessActivity : Activity
    {
        /// <summary>
        /// The property is registered once for the type. The getter and setter below go through
        /// GetValue and SetValue on this instance rather than a backing field, which is what lets
        /// the workflow designer bind and serialize the value.
        /// </summary>
        public static DependencyProperty ShortDescriptionProperty = DependencyProperty.Register("ShortDescription", typeof(string), typeof(BlueprintProcessActivity));

        [Description("ShortDescription")]
        [Category("ShortDescription Category")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ShortDescription
        {
            get
            {
                return ((string)(base.GetValue(BlueprintProcessActivity.ShortDescriptionProperty)));
            }
            set
            {
                base.SetValue(BlueprintProcessActivity.ShortDescriptionProperty, value);
            }
        }

        public static DependencyProperty DetailsProperty = DependencyProperty.Register("Details", typeof(string), typeof(BlueprintProcessActivity));

        [Description("Details")]
        [Category("Details Category")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Details
        {
            get
            {
                return ((string)(base.GetValue(BlueprintProcessActivity.DetailsProperty)));
            }
            set
            {
                base.SetValue(BlueprintProcessActivity.DetailsProperty, value);
            }
        }

        public static DependencyProperty TooltipProperty = DependencyProperty.Register("Tooltip", typeof(string), typeof(BlueprintProcessActivity));

        [Description("Tooltip")]
        [Category("Tooltip Category")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Tooltip
        {
            get
            {
                return ((string)(base.GetValue(BlueprintProcessActivity.TooltipProperty)));
            }
            set
            {
                base.SetValue(BlueprintProcessActivity.TooltipProperty, value);
            }
        }

        /// <summary>
        /// Sequence is registered as int, so its getter unboxes the stored object directly to int.
        /// </summary>
        public static DependencyProperty SequenceProperty = DependencyProperty.Register("Sequence", typeof(int), typeof(BlueprintProcessActivity));

        [Description("Sequence")]
        [Category("Sequence Category")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int Sequence
        {
            get
            {
                return ((int)(base.GetValue(BlueprintProcessActivity.SequenceProperty)));
            }
            set
            {
                base.SetValue(BlueprintProcessActivity.SequenceProperty, value);
            }
        }

        /// <summary>
        /// Several identifiers share this one string, separated by ';'. For example, "a;b" becomes
        /// the list ["a", "b"] in the node constructor.
        /// </summary>
        public static DependencyProperty ExternalDependencyIdsProperty = DependencyProperty.Register("ExternalDependencyIds", typeof(string), typeof(BlueprintProcessActivity));

        [Description("ExternalDependencyIds")]
        [Category("ExternalDependencyIds Category")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ExternalDependencyIds
        {
            get
            {
                return ((string)(base.GetValue(BlueprintProcessActivity.ExternalDependencyIdsProperty)));
            }
            set
            {
                base.SetValue(BlueprintProcessActivity.ExternalDependencyIdsProperty, value);
            }
        }

        /// <summary>
        /// Names listed here are looked up against other nodes' Name values when a node checks
        /// whether it is blocked, so they have to match those names exactly.
        /// </summary>
        public static DependencyProperty CrossDependencyNamesProperty = DependencyProperty.Register("CrossDependencyNames", typeof(string), typeof(BlueprintProcessActivity));

        [Description("CrossDependencyNames")]
        [Category("CrossDependencyNames Category")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string CrossDependencyNames
        {
            get
            {
                return ((string)(base.GetValue(BlueprintProcessActivity.CrossDependencyNamesProperty)));
            }
            set
            {
                base.SetValue(BlueprintProcessActivity.CrossDependencyNamesProperty, value);
            }
        }

        public BlueprintProcessActivity()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Every new instance starts with this same Name. The workflow activity adds step nodes to
        /// a dictionary keyed by Name, so names have to differ once steps are placed in one
        /// workflow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "BlueprintTaskActivity";
        }
    }
}
