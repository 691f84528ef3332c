/*
 * Checks the shopping cart of Orders against the site database. A cart is created under the page
 * whose url is "orders" and becomes Orders.Current. On later requests it is found again through
 * the "oi" cookie. The tests then add, change and remove items, empty the cart, and replay a
 * cookie with one character changed. Caches are emptied between the writes and the reads that
 * check them.
 */
using System;
using System.Linq;
using System.Web;
using Britetec;
using Xunit;

namespace Cms.Tests
{
    public class CartTests : SiteTest
    {
        public CartTests(SiteDatabase db) : base(db)
        {
        }

        static int OrdersPageId
        {
            get { return Page.GetByUrl("orders").Id; }
        }

        /// <summary>
        /// A null price leaves out the Price meta, which is how AProductWithoutAPriceCannotBeAdded
        /// builds a product that has no price.
        /// </summary>
        Page NewProduct(string title, object price)
        {
            var product = Page.NewPage(title, null, NewPageType("Product").Id);
            if (price != null) product.AddMeta("Price", price);
            return product;
        }

        /// <summary>
        /// GetMeta gives null for a missing name, as MetaIsAddedReadAndEdited shows, so an item
        /// without a Quantity meta makes this throw a NullReferenceException.
        /// </summary>
        static string Quantity(Page item)
        {
            return item.GetMeta("Quantity").Value;
        }

        [Fact]
        public void ACartIsRememberedAndSumsTheQuantityOfAProduct()
        {
            var mug = NewProduct("Mug", "9.50");
            var cart = Orders.CreateNewCart(OrdersPageId);
            Assert.Same(cart, Orders.Current);
            // The cart's id travels in the "oi" response cookie; its value is kept so it can be
            // sent back on the next request.
            var cookie = HttpContext.Current.Response.Cookies["oi"].Value;

            NewRequest(new HttpCookie("oi", cookie));
            EmptyCaches();
            cart = Orders.Current;
            // Two adds of the same product, 1 and then 2, must merge into one item whose Quantity
            // reads "3", with the product's Price "9.50" copied as text.
            cart.AddToCart(mug.Id, 1);
            cart.AddToCart(mug.Id, 2);
            EmptyCaches();

            var item = Orders.GetOrder(cart.Id).OrderItems.Single();
            Assert.Equal("Mug", item.Title);
            Assert.Equal("3", Quantity(item));
            Assert.Equal("9.50", item.GetMeta("Price").Value);
        }

        [Fact]
        public void AProductWithoutAPriceCannotBeAdded()
        {
            var cart = Orders.CreateNewCart(OrdersPageId);
            var plain = NewProduct("Plain", null);

            // Assert.Throws matches the exact type, so a subclass of Exception would fail this
            // check.
            var error = Assert.Throws<Exception>(() => cart.AddToCart(plain.Id, 1));
            Assert.Equal("OrderItem or FOF pagetype not found", error.Message);
        }

        [Fact]
        public void ItemsAreUpdatedAndRemoved()
        {
            var cart = Orders.CreateNewCart(OrdersPageId);
            cart.AddToCart(NewProduct("Pen", "1").Id, 1);
            cart.AddToCart(NewProduct("Ink", "2").Id, 1);
            var pen = cart.OrderItems.Single(i => i.Title == "Pen");
            var ink = cart.OrderItems.Single(i => i.Title == "Ink");

            cart.UpdateCartItem(pen.Id, 5);
            // Removing marks the item's page deleted and drops its meta rows, so only Pen, now at
            // quantity 5, is listed.
            cart.RemoveCartItem(ink.Id);
            EmptyCaches();

            Assert.Equal(new[] { "5" }, Orders.GetOrder(cart.Id).OrderItems.Select(Quantity));
            Assert.True(Page.Get(ink.Id).IsDeleted);
            Assert.False(PageMetum.Exists(m => m.PageId == ink.Id));
        }

        [Fact]
        public void EmptyingKeepsTheCartUnlessThePaymentSucceeded()
        {
            var cart = Orders.CreateNewCart(OrdersPageId);
            cart.AddToCart(NewProduct("Cup", "3").Id, 1);

            // With false the items go but the same cart stays current; with true a new cart
            // becomes current under the orders page, titled "Cart-" followed by its id.
            cart.EmptyCart(false);
            Assert.Empty(cart.OrderItems);
            Assert.Same(cart, Orders.Current);

            cart.EmptyCart(true);
            var next = Orders.Current;
            Assert.NotEqual(cart.Id, next.Id);
            Assert.Equal(OrdersPageId, next.ParentId);
            EmptyCaches();
            Assert.Equal("Cart-" + next.Id, Page.Get(next.Id).Title);
        }

        [Fact]
        public void ATamperedCookieGivesNoCurrentOrder()
        {
            var cart = Orders.CreateNewCart(OrdersPageId);
            var cookie = HttpContext.Current.Response.Cookies["oi"].Value;
            // Only the first character changes: to 'A' unless it already is 'A', and then to 'B'.
            // So the value always differs: "Axyz" becomes "Bxyz" and "Qxyz" becomes "Axyz".
            var tampered = (cookie[0] == 'A' ? "B" : "A") + cookie.Substring(1);

            NewRequest(new HttpCookie("oi", tampered));
            Assert.Null(Orders.Current);
            // A request with no cookie at all also has no current order.
            NewRequest();
            Assert.Null(Orders.Current);
        }
    }
}
