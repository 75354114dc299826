/*
 * Checks display rules of models and one helper without starting the app: a merchant row's benefit
 * slots, a ranking row's position and point texts, and the e-mail check done before a code is
 * sent.
 */
using System.Collections.Generic;
using System.Globalization;
using NorleTro.Models;
using NorleTro.ViewModels;
using Xunit;

namespace NorleTro.Tests
{
    // Rules of the models that screens show as they are.
    public class ModelRulesTests
    {
        [Fact]
        public void MerchantRowShowsOnlyTheBenefitsItHas()
        {
            // With only one benefit in the list, the first slot shows its name, the second slot is
            // an empty string and hidden, and the date stays hidden.
            var commerce = new Commerce { Premios = new List<BenefitsCommerce> { new BenefitsCommerce { Nombre = "Café gratis" } } };

            Assert.Equal("Café gratis", commerce.Beneficio1);
            Assert.True(commerce.VisibleBeneficio1);
            Assert.Equal("", commerce.Beneficio2);
            Assert.False(commerce.VisibleBeneficio2);
            Assert.False(commerce.Beneficio1FechaVisible);
        }

        [Fact]
        public void RankingRowRoundsPointsAndNamesThePosition()
        {
            // Fixing the culture pins the group separator, so 12345.6 rounds to 12,346 and prints
            // with a comma.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            var row = new transaccionAgrupado { Posicion = 3, Puntos = 12345.6 };

            Assert.Equal("Top #3", row.PosicionTop);
            Assert.Equal("12,346  ptos", row.TextoPuntos);
        }

        [Theory]
        [InlineData("ana@correo.com", true)]
        [InlineData("ana@correo", false)]
        public void EmailIsCheckedBeforeACodeIsSent(string email, bool valid)
        {
            Assert.Equal(valid, Tools.ValidateEmail(email));
        }
    }
}
