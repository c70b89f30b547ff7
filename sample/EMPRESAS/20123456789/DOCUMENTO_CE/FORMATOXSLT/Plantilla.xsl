<?xml version="1.0" encoding="utf-8"?>
<!-- A4 layout of facturas, boletas and notes (01, 03, 07, 08). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="/">
    <html>
      <head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /></head>
      <body>
        <h2><xsl:value-of select="//EmiRznSoc" /> - R.U.C. <xsl:value-of select="//EmiNumDoc" /></h2>
        <p>Tipo <xsl:value-of select="//TipoCE" /> N° <xsl:value-of select="//ID_CE" /> - Fecha: <xsl:value-of select="//FEmision" /></p>
        <p>Cliente: <xsl:value-of select="//RecRznSoc" /> - Documento: <xsl:value-of select="//RecNumDocu" /></p>
        <p>Moneda: <xsl:value-of select="//TMoneda" /></p>
        <xsl:if test="//DocID"><p>Documento afectado: <xsl:value-of select="//DocID" /></p></xsl:if>
        <table>
          <xsl:for-each select="//LINEA">
            <tr><td><xsl:value-of select="LnCantidad" /></td><td><xsl:value-of select="LnDescrip" /></td><td><xsl:value-of select="LnValVta" /></td></tr>
          </xsl:for-each>
        </table>
        <p>IGV: <xsl:value-of select="//TotSumIGV" /> - Total: <xsl:value-of select="//TotImporTotal" /></p>
        <xsl:for-each select="//EXTRA"><p><xsl:value-of select="ExDato" /></p></xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
