/*
 * Plain data models for the signed-in user. UserAccount wraps a User profile and a Points balance,
 * along with login and cluster data and optional lists of account transactions and orders. Widget
 * holds the display data for one content item. None of these types do anything beyond storing
 * properties: callers build them through the constructors or by setting properties, and nothing
 * here checks the values.
 */
using Prism.AppModel;
using System;
using System.Collections.Generic;
using NorleTro.Models.Rest;

namespace NorleTro.Models
{
    /// <summary>
    /// URL and TextoWidget start as empty strings and Height starts at 0, so a Widget built without
    /// them holds these non-null values. Height stays nullable, so it can still be set to null
    /// afterward.
    /// </summary>
    public class Widget
    {
        public string Titulo { get; set; }       
        public short? IdTipoMensaje { get; set; }
        public long? IdMensaje { get; set; }
        public int IDTipoWidget { get; set; }
        public bool Activo { get; set; }
        public string Imagen { get; set; }
        public string ImagenResumen { get; set; }
        public string URL { get; set; } = "";
        public int? Height { get; set; } = 0;
        public string TextoWidget { get; set; } = "";
        
    }

    public class User
    {
        /// <summary>
        /// Assigns the arguments to properties one by one. Because idPais and pais are optional, a
        /// caller that omits them gets IDCountry 0 and Country null.
        /// </summary>
        public User(int id, string name, string document, string company, string accountNumber, bool isActive, string photo, string category, string phone, string address, string cellphone, string city, string email, int iDTipoIdentificacion, string codigoArea, string nombre, string apellido,int idOcupacion, int idPais = 0, string pais = null)
        {
            this.Id = id;
            this.Name = name;
            this.Document = document;
            this.Company = company;
            this.AccountNumber = accountNumber;
            this.IsActive = isActive;
            this.Photo = photo;
            this.Category = category;
            this.Phone = phone;
            this.Address = address;
            this.Cellphone = phone;
            this.City = city;
            this.Email = email;
            this.IDTipoIdentificacion = iDTipoIdentificacion;
            this.CodigoArea = codigoArea;
            this.Nombres = nombre;
            this.Apellidos = apellido;
            this.IDOcupacion = idOcupacion;
            this.IDCountry = idPais;
            this.Country = pais;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Document { get; set; }
        public string Company { get; set; }
        public string AccountNumber { get; set; }
        public bool IsActive { get; set; }
        public string Photo { get; set; }
        public string Category { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string Cellphone { get; set; }
        public string City { get; set; }
        public string Email { get; set; }
        public int IDTipoIdentificacion { get; set; }
        public string CodigoArea { get; set; }
        public string Nombres { get; set; }
        public string Apellidos { get; set; }
        public int IDOcupacion { get; set; }
        public int IDCountry { get; set; }
        public string Country { get; set; }
    }

    public class UserAccount
    {        

        /// <summary>
        /// Sets every property except Password, Transactions and Orders, which stay null until a
        /// caller assigns them.
        /// </summary>
        public UserAccount(User user, Points points, string username, int accountId,  int idCluster, string cluster, bool firstLogin)
        {
            this.User = user;
            this.Points = points;
            this.AccountId = accountId;
            this.Username = username;            
            this.IdCluster = idCluster;
            this.Cluster = cluster;
            this.FirstLogin = firstLogin;
        }
        /// <summary>
        /// Leaves every property at its default (null references, 0, false), for code that fills
        /// the object property by property.
        /// </summary>
        public UserAccount() { }

        public User User { get; set; }
        public Points Points { get; set; }
        public int AccountId { get; set; }
        public string Password { get; set; }
        public string Username { get; set; }
        public int IdCluster { get; set; }
        public String Cluster { get; set; }
        public bool FirstLogin { get; set; }
        public List<AccountTransactions> Transactions { get; set; }
        public List<AccountOrders> Orders { get; set; }
    }
}
