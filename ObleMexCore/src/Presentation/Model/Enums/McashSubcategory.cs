/*
 * Lists the Mcash subcategories, each with a LocalizedEnum resource key for its label. Values run
 * 0 to 3 in declaration order, so reordering the members changes the number behind each name.
 */
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model.Enums
{
    public enum McashSubcategory
    {
        [LocalizedEnum("mcash_subcategory_bike", NameResourceType = typeof(Properties.Resources))]
        Bike,
        [LocalizedEnum("mcash_subcategory_rental_income", NameResourceType = typeof(Properties.Resources))]
        RentalIncome,
        [LocalizedEnum("mcash_subcategory_order", NameResourceType = typeof(Properties.Resources))]
        Order,
        [LocalizedEnum("mcash_subcategory_etc", NameResourceType = typeof(Properties.Resources))]
        Etc
    }
}
