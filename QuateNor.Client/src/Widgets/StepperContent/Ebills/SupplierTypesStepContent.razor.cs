/*
 * Builds the display state for one supplier-category card: each time parameters arrive, it
 * composes a short description from up to three supplier names of the card's Type and picks a
 * theme-dependent background class and icon. A checkbox change reports the Type's name to the
 * parent through OnCategorySelected.
 */
using Common.Libs.Extensions;
using Common.Shared.AccServices.DataTransferObjects.Supplier;
using Common.Shared.AccServices.Enums.Supplier;
using Metronic.Components.Forms;
using Metronic.Enums;
using Metronic.Keenthemes.Libs;
using Microsoft.AspNetCore.Components;
using System.Text;
using static QuateNor.Shared.Resources.LocalResources;

namespace QuateNor.Client.Widgets.StepperContent.Ebills
{
    // Partial class definition
    public partial class SupplierTypesStepContent : ComponentBase
    {
        // Injected services
        [Inject]
        private IKTTheme KTTheme { get; set; }

        /// <summary>
        /// Set in OnParametersSet only for the three handled types; any other Type leaves the
        /// previous values in place.
        /// </summary>
        private MarkupString _icon;
        private string _symbolColor;

        // Parameters passed from parent component
        [Parameter] public string Title { get; set; }
        private string _description = string.Empty;
        [Parameter] public List<SupplierDto> Companies { get; set; }
        [Parameter] public SupplierType Type { get; set; }
        [Parameter] public EventCallback<string> OnCategorySelected { get; set; }
        [Parameter] public string GroupName { get; set; }
        public bool _isChecked = false;

        // Lifecycle method
        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // Runs synchronously. Companies must be non-null here, or the filter throws.
            CreateDescription();

            var mode = KTTheme.GetMode();
            // Dark mode gives the icon white text; light mode adds no color class.
            var color = mode == ThemeMode.Dark ? "text-white" : "";

            switch (Type)
            {
                case SupplierType.Electricity:
                    _symbolColor = mode == ThemeMode.Dark ? "bg-danger" : $"bg-light-danger";
                    _icon = (MarkupString)KTTheme.GetIcon("electricity", $"{color} fs-1", "");
                    break;

                case SupplierType.Water:
                    _symbolColor = mode == ThemeMode.Dark ? "bg-primary" : $"bg-light-primary";
                    _icon = (MarkupString)KTTheme.GetIcon("drop", $"{color} fs-1", "");
                    break;

                case SupplierType.Telephony:
                    _symbolColor = mode == ThemeMode.Dark ? "bg-success" : $"bg-light-success";
                    _icon = (MarkupString)KTTheme.GetIcon("whatsapp", $"{color} fs-1", "");
                    break;
            }

        }

        private Task CreateDescription()
        {
            // Keeps only suppliers whose Category matches this card's Type, then sorts them by
            // Company and takes the Company values.
            var listOfCompanies = Companies.Where(x => x.Category.Equals(Type))
            .OrderBy(x => x.Company).Select(x => x.Company)
            .ToList();

            StringBuilder description = new StringBuilder();
            // Caps the list at three names. For example, five matches A to E give "A, B, C, "
            // followed by sEtc, and zero matches give ", " followed by sEtc.
            int count = Math.Min(3, listOfCompanies.Count);

            for (int i = 0; i < count; i++)
            {
                description.Append(string.Format("{0}", listOfCompanies[i].GetDisplayName()));
                // Places a separator only between names; the comma before sEtc is always appended
                // afterwards.
                if (i < count - 1)
                {
                    description.Append(", ");
                }
            }

            description.Append($", {sEtc}");

            this._description = description.ToString();

            return Task.CompletedTask;
        }

        public Task CheckboxChanged()
        {
            // Sends the enum member's name, such as "Water". The callback's task is not awaited,
            // so this method returns at once.
            OnCategorySelected.InvokeAsync(Type.ToString());
            return Task.CompletedTask;
        }

    }
}
