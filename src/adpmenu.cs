/*
 * Adapter for the side-menu list. Each Structuremenu becomes a RowMenu row with its name and an
 * icon chosen by its Tag. The first row also shows a header whose cancel image opens or closes the
 * navigation drawer. Two drawer handlers show the mainmenu1 layout while the drawer is open and
 * hide it once the drawer closes.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;

namespace com.JalvaTor.com
{
    public class adpmenu : BaseAdapter<Structuremenu>
    {
        Activity context;
        List<Structuremenu> list;
        public adpmenu(Activity _context, List<Structuremenu> _list)
        {
            context = _context;
            list = _list;
        }
        public override int Count
        {
            get
            {
                return list.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Structuremenu this[int index]
        {
            get
            {
                return list[index];
            }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            View row = convertView;
            // A recycled row is reused; otherwise RowMenu is inflated without attaching it to
            // parent.
            if (row == null)
            { row = context.LayoutInflater.Inflate(Resource.Layout.RowMenu, parent, false); }
            Structuremenu item = this[position];

            LinearLayout l1 = row.FindViewById<LinearLayout>(Resource.Id.L1);


            // Only position 0 shows the L1 header. Every other row hides it, which also clears a
            // header left over in a recycled row.
            if (position == 0)
            {
                l1.Visibility = ViewStates.Visible;

                row.FindViewById<ImageView>(Resource.Id.imgcancel).Click += Imgcancel_Click;

            }
            else
            {
                l1.Visibility = ViewStates.Gone;
            }



            View l2 = row.FindViewById<View>(Resource.Id.view2);

            // The view2 separator is hidden for positions 10 and above, that is, from the eleventh
            // row on.
            if (position > 9)
            {

                l2.Visibility = ViewStates.Gone;

            }


            row.FindViewById<TextView>(Resource.Id.txtname).Text = item.Name.ToString();
            ImageView img = row.FindViewById<ImageView>(Resource.Id.imgmenu);
            // Tags 1 to 10 each select one drawable; any other Tag leaves the image view as it
            // was.
            switch (item.Tag)
            {
                case 1:
                    img.SetImageResource(Resource.Drawable.ic_homeicon);
                    break;
                case 2:

                    img.SetImageResource(Resource.Drawable.icon_allergy);



                    break;
                case 3:



                    img.SetImageResource(Resource.Drawable.ic_icon_alert);

                    break;
                case 4:
                    img.SetImageResource(Resource.Drawable.icon_network);
                    break;
                case 5:

                    img.SetImageResource(Resource.Drawable.icon_personalisetmap);


                    break;
                case 6:
                    img.SetImageResource(Resource.Drawable.icon_privacy);

                    break;
                case 7:

                    img.SetImageResource(Resource.Drawable.icon_Allergycard);

                    break;
                case 8:

                    img.SetImageResource(Resource.Drawable.icon_support);

                    break;
                case 9:
                    img.SetImageResource(Resource.Drawable.icon_prifile);
                    break;


                case 10:
                    img.SetImageResource(Resource.Drawable.allegaallestable);
                    break;

            }



            return row;

        }

        private void Imgcancel_Click(object sender, EventArgs e)
        {


            // The list is looked up by left_drawer_list first, then left_drawer. The DrawerLayout
            // is looked up by left_drawer as a DrawerLayout, then drawer_layout. This lets the
            // handler work with either set of layout ids.
            ListView listmenu = (context.FindViewById(Resource.Id.left_drawer_list) ?? context.FindViewById(Resource.Id.left_drawer)) as ListView;
            DrawerLayout mDrawerLayout = context.FindViewById(Resource.Id.left_drawer) as DrawerLayout ?? context.FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            // Toggles the drawer: it closes the drawer holding the list if open, and opens it
            // otherwise.
            if (mDrawerLayout.IsDrawerOpen(listmenu))
            {
                mDrawerLayout.CloseDrawer(listmenu);

            }

            else
            {

                mDrawerLayout.OpenDrawer(listmenu);

            }
            context.OverridePendingTransition(Android.Resource.Animation.SlideOutRight, Android.Resource.Animation.SlideInLeft);


        }
        private void Left_drawer_DrawerOpened1(object sender, DrawerLayout.DrawerOpenedEventArgs e)
        {
            // Shows the mainmenu1 layout while the drawer is open.
            RelativeLayout r1 = context.FindViewById<RelativeLayout>(Resource.Id.mainmenu1);

            r1.Visibility = ViewStates.Visible;
        }

        private void Left_drawer_DrawerClosed(object sender, DrawerLayout.DrawerClosedEventArgs e)
        {

            // Hides mainmenu1 again once the drawer has closed.
            RelativeLayout r4 = context.FindViewById<RelativeLayout>(Resource.Id.mainmenu1);

            r4.Visibility = ViewStates.Gone;
        }

        private void Imgcls_Click(object sender, EventArgs e)
        {

        }
    }
}
