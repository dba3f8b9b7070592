/*
 * Holds two parallel lists, the fragments and their tab titles, which AddTab grows together so
 * that one position indexes both. The pager reads the page count, the page and its title from
 * these lists.
 */
using System.Collections.Generic;
using Android.Support.V4.App;

namespace MilaTro.Droid.Views.Fragments
{
    // The pages of the licence tab page: one fragment and its tab title each, in the order added.
    public class UpdateLicenseTabsAdapter : FragmentPagerAdapter
    {
        private readonly List<Fragment> fragments = new List<Fragment>();
        private readonly List<string> titles = new List<string>();

        public UpdateLicenseTabsAdapter(FragmentManager fm) : base(fm)
        {
        }

        public override int Count => fragments.Count;

        public override Fragment GetItem(int position) => fragments[position];

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position) => new Java.Lang.String(titles[position]);

        public void AddTab(Fragment fragment, string title)
        {
            fragments.Add(fragment);
            titles.Add(title);
        }

        /// <summary>
        /// A fragment already in the list is skipped along with its title, so repeated calls leave
        /// one tab for it. A different fragment that has an existing title still adds a tab.
        /// </summary>
        public void AddTabIfMissing(Fragment fragment, string title)
        {
            if (!fragments.Contains(fragment))
            {
                AddTab(fragment, title);
            }
        }
    }
}
