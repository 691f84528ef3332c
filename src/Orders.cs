/*
 * Models a shopping cart as a CMS page whose child pages are the cart lines, each carrying
 * Quantity, PageId and Price meta values. A cart is created under a parent page and saved. It is
 * then kept for each visitor in the session and in an encrypted HttpOnly cookie that holds only
 * its Id. Current reads the session first and falls back to the cookie, reloading the order page
 * and restoring the session. Setting Current to null expires the cookie and at once starts a new
 * cart. AddToCart adds to an existing line's quantity or creates a new line, while UpdateCartItem
 * overwrites the quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SubSonic.Extensions;

namespace Britetec
{
    public class Orders: Page
    {
        public Orders()
        {
        }

        /// <summary>
        /// Cart lines are the order page's children, read through the inherited ChildrenPages.
        /// </summary>
        public List<Page> OrderItems
        {
            get
            {
                return ChildrenPages;
            } 
        }


        public static Orders CreateNewCart(int parentOrderId)
        {
            // Ticks in UrlRewrite give each cart a slug distinct to the moment it was created.
            var o = new Orders()
                   {
                       ParentId = parentOrderId,
                       PageTypeId = Britetec.PageType.Get("Order").Value,
                       DateCreated = DateTime.Now,
                        PageTemplateId = Britetec.PageTemplate.GetbyName("Cart"),
                       Title = "Cart",
                       UrlRewrite = "order-" + DateTime.Now.Ticks.ToString(),
                       PositionValue = 1
                    };
            // The first Save assigns the Id, then the title gets that Id appended and is saved
            // again, so an order with Id 42 ends up titled "Cart-42".
            o.Save();
            o.Title = o.Title + "-" + o.Id.ToString();
            o.Save();

            //save it to session
            System.Web.HttpContext.Current.Session["CurrentOrder"] = o;
            
            //save it to cookie as well
            o.SaveToCookie();
            
            return o;
        }

        public void SaveToCookie()
        {
            // MachineKeyProtection.All both encrypts and signs the Id, so the cookie shows no
            // readable order number and ReadOrderIdFromCookie rejects altered values.
            var cookieValue = System.Web.Security.MachineKey.Encode(
                System.Text.Encoding.UTF8.GetBytes(this.Id.ToString()),
                System.Web.Security.MachineKeyProtection.All);
            var cookieOrder = new System.Web.HttpCookie("oi", cookieValue);
            cookieOrder.HttpOnly = true;
            // The cookie outlives the session by up to 30 days, letting Current find the cart
            // again in a later session.
            cookieOrder.Expires = DateTime.Now.AddDays(30);
            System.Web.HttpContext.Current.Response.Cookies.Add(cookieOrder);

        }

        public void AddToCart(int orderItemId,  int quantity)
        {
            var item = Page.Get(orderItemId);
            // When orderItemId names no page, the call does nothing.
            if (item != null)
            {
                //add the items to the order
                try
                {
                    //check if the item already exist in the database.
                    var oi = OrderItems.SingleOrDefault(p => p.GetMeta("PageId").Value.To<int>() == orderItemId);
                    // The existing line is found through its PageId meta. SingleOrDefault throws
                    // if two lines share a product, and like any failure in this block that
                    // surfaces as the generic exception below.
                    if (oi != null)
                    {
                        //update the quantity
                        var qty = oi.GetMeta("Quantity");
                        // Quantity is stored as text, so it is parsed, added to and written back:
                        // a stored "2" plus quantity 3 becomes "5".
                        qty.Value = (int.Parse(qty.Value) + quantity).ToString();
                        qty.Save();
                    }
                    else
                    {
                        //insert new orderitems page
                        var op = new Page() { ParentId = this.Id, PageTypeId = Britetec.PageType.Get("OrderItem").Value, DateCreated = DateTime.Now, Title = item.Title, UrlRewrite = "order-item", PageTemplateId = Britetec.PageTemplate.GetbyName("FOF"), PositionValue = 1 };
                        op.Save();
                        op.AddMeta("Quantity", quantity);
                        op.AddMeta("PageId", orderItemId);
                        // The product's price is copied when the line is inserted, so later price
                        // changes leave lines already in the cart unchanged.
                        op.AddMeta("Price", Britetec.Page.Get(orderItemId).GetMeta("Price").Value);
                    }

                }
                catch
                {
                    // The caught exception is dropped, so every failure inside the try, whatever
                    // its cause, reports this one message.
                    throw new Exception("OrderItem or FOF pagetype not found");
                }

                
            }

        }

        public void UpdateCartItem(int orderItemId, int quantity)
        {
            // The id is the cart line page's id, not the product's, and it must exist, because the
            // overload below calls EditMeta on the page it is given.
            UpdateCartItem(Page.Get(orderItemId), quantity);
        }

        /// <summary>
        /// Sets the quantity outright instead of adding to it, unlike AddToCart.
        /// </summary>
        public void UpdateCartItem(Page orderItem, int quantity)
        {
            orderItem.EditMeta("Quantity", quantity);
        }
        
        public void RemoveCartItem(Page orderItem)
        {
            //remove all the children pages
            orderItem.Delete(true, true, true);
        }

        public void RemoveCartItem(int orderItemId) {
            RemoveCartItem(Page.Get(orderItemId));
        }

        /// <summary>
        /// On success the whole cart is dropped through the Current setter, which also expires the
        /// cookie and starts a new cart. Otherwise only the line pages are deleted and the same
        /// order stays current.
        /// </summary>
        public void EmptyCart(bool isPaymentSuccess)
        {
            //clear the session
            if (isPaymentSuccess)
            {
                Current = null;
            }
            else
            {
                // Returns early when no cart is current, yet the loop below walks this instance's
                // own lines.
                if (Current == null) return;
                //assumes it's in Current because it's persisted in Page
                foreach (var o in OrderItems)
                {
                    //remove the page and all it's children
                    o.Delete();
                }
            }


        }

        /// <summary>
        /// Builds an Orders object from the page's fields, because Page.Get returns a plain Page.
        /// Returns null when no page has that id.
        /// </summary>
        public static Orders GetOrder(int orderId)
        {
            var page = Page.Get(orderId);
            if (page != null)
            {
                var order = new Orders()
                {
                    Id = page.Id,
                    ParentId = page.ParentId,
                    Title = page.Title,
                    UrlRewrite = page.UrlRewrite,
                    PositionValue = page.PositionValue,
                    PageTypeId = page.PageTypeId,
                    PageTemplateId = page.PageTemplateId,
                    FeaturedImage = page.FeaturedImage,
                    DefaultLangPageId = page.DefaultLangPageId,
                    DateCreated = page.DateCreated,
                    Body = page.Body,
                    AuthorId = page.AuthorId,
                    Excerpt = page.Excerpt
                };
                return order;
            } else
                return null;


        }
        
        /// <summary>
        /// Any empty, undecodable, tampered or non-numeric value yields null instead of throwing,
        /// so a bad cookie just means there is no current order.
        /// </summary>
        private static int? ReadOrderIdFromCookie(string value)
        {
            if (String.IsNullOrEmpty(value)) return null;
            try
            {
                var bytes = System.Web.Security.MachineKey.Decode(value, System.Web.Security.MachineKeyProtection.All);
                int id;
                if (bytes != null && int.TryParse(System.Text.Encoding.UTF8.GetString(bytes), out id)) return id;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Gets the current order in session.
        /// </summary>
        public static Orders Current
        {
            get
            {
                // Returns null outside a request or when session state is unavailable.
                if (System.Web.HttpContext.Current != null)
                {
                    if (System.Web.HttpContext.Current.Session == null) return null;
                    if (System.Web.HttpContext.Current.Session["CurrentOrder"] != null)
                    {
                        return (Orders)System.Web.HttpContext.Current.Session["CurrentOrder"];
                    }
                        //get from cookie
                    else if (System.Web.HttpContext.Current.Request.Cookies["oi"] != null)
                    {
                        var oi = System.Web.HttpContext.Current.Request.Cookies["oi"].Value;
                        var orderId = ReadOrderIdFromCookie(oi);
                        // A cookie naming a deleted order yields null and leaves the cookie as it
                        // is.
                        var o = orderId.HasValue ? GetOrder(orderId.Value) : null;
                        if (o != null)
                        {
                            //recreate it in the session
                            System.Web.HttpContext.Current.Session["CurrentOrder"] = o;
                            return o;
                        }

                    }

                    return null;
                }
                else
                {
                    return null;
                }

            }
            set
            {
                System.Web.HttpContext.Current.Session["CurrentOrder"] = value;

                // Setting null leaves the session holding a new cart, not null. CreateNewCart
                // stores its cart in the session and the cookie, under the page whose UrlRewrite
                // is "orders".
                if (value == null)
                {
                    //expire the cookie
                    System.Web.HttpContext.Current.Response.Cookies["oi"].Expires = DateTime.Now.AddMinutes(-1);

                    //create a new one with parent id to main page id   
                    CreateNewCart(Page.Get(p => p.UrlRewrite=="orders").Id);

                }
                else
                {
                    //save it to cookie
                    value.SaveToCookie();
                }

            }
        }


    }
}
