/*
 * Checks the first and later starts of the app. A fresh start stores one default user in Arabic
 * and shows the Arabic menu. A restart that keeps the data reads that user back instead of adding
 * a second one.
 */
using System.Linq;
using System.Threading;
using DravaRex.Models;
using DravaRex.Services;
using DravaRex.Views;
using Xamarin.Forms;
using Xunit;

namespace DravaRex.Tests
{
    [Collection("app")]
    public class StartTests
    {
        private readonly Phone phone;

        public StartTests(Phone phone)
        {
            this.phone = phone;
        }

        [Fact]
        public void FirstStartStoresTheDefaultUserInArabicAndOpensTheMenu_LaterStartsReadIt()
        {
            phone.Start();

            // The welcome notification is checked through the fixture's printed output with the
            // notification prefix.
            Assert.Contains("رواء: اهلا بك في تطبيق رواء", phone.Printed("[notification] "));
            var menu = Assert.IsType<menu>(phone.Top);
            var stored = phone.Ui(() => SqliteService.GetOneObject<User>());
            Assert.Equal("ar-SA", stored.CurrentCulture);
            Assert.Equal("مستخدم رواء", stored.fullname);
            // The menu entry names must appear in exactly this order, and a guest sees the
            // register label.
            var entries = phone.Ui(() => menu.Master.FindByName<ListView>("listV").ItemsSource.Cast<Models.MenuItem>().Select(item => item.Name).ToArray());
            Assert.Equal("التسجيل", phone.Ui(() => menu.Master.FindByName<Label>("login").Text));
            Assert.Equal(new[] { "إنشاء طلبية", "الطلبات", "سلة المشتريات", "أكواد الخصم", "البيانات الشخصية", "عن زافيرا", "فوائد المياه", "اتصل بنا", "مشاركة التطبيق", "English" }, entries);

            // With fresh false the stored data is kept, so the restart must load the saved name
            // and culture without inserting another user.
            phone.Start(fresh: false);

            Assert.Equal("مستخدم رواء", UserData.Name);
            Assert.Equal("ar-SA", phone.Ui(() => Thread.CurrentThread.CurrentCulture.Name));
            Assert.Equal(1, phone.Ui(() => SqliteService.GetList<User>().Count));
        }
    }
}
