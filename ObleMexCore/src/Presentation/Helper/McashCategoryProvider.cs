/*
 * Builds observable lists of mcash main categories from Extensions.Cast. The agent list leaves out
 * AGENT_PERSONAL_EXTRA_CHARGE and the partner list leaves out HOURLY_INSURANCE_USAGE_FEE. Every
 * call creates a new collection, so a caller can add to or remove from its list without affecting
 * other callers.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Presentation.Helper
{
    public static class McashCategoryProvider
    {
        private static readonly McashMainCategory[] AgentExcludedCategories = {
            McashMainCategory.AGENT_PERSONAL_EXTRA_CHARGE
        };

        private static readonly McashMainCategory[] PartnerExcludedCategories = {
            McashMainCategory.HOURLY_INSURANCE_USAGE_FEE
        };

        public static ObservableCollection<McashMainCategory> GetAgentCategories()
        {
            return GetCategoriesExcluding(AgentExcludedCategories);
        }

        public static ObservableCollection<McashMainCategory> GetPartnerCategories()
        {
            return GetCategoriesExcluding(PartnerExcludedCategories);
        }

        public static ObservableCollection<McashMainCategory> GetAllCategories()
        {
            var allCategories = Extensions.Cast<McashMainCategory>();
            return new ObservableCollection<McashMainCategory>(allCategories);
        }

        public static ObservableCollection<McashMainCategory> GetCategoriesExcluding(params McashMainCategory[] excludeCategories)
        {
            // A null or empty exclusion list skips filtering and returns every category.
            if (excludeCategories == null || excludeCategories.Length == 0)
            {
                return GetAllCategories();
            }

            // The category order from Extensions.Cast is kept; only the excluded values are
            // dropped.
            var filteredCategories = Extensions.Cast<McashMainCategory>()
                .Where(category => !excludeCategories.Contains(category));

            return new ObservableCollection<McashMainCategory>(filteredCategories);
        }
    }
}
