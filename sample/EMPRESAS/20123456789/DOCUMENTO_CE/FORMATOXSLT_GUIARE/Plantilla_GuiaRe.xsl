<?xml version="1.0" encoding="utf-8"?>
<!-- Guía de remisión layout (09, 31). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="/">
    <html>
      <head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /></head>
      <body>
        <h2><xsl:value-of select="//EmiRznSoc" /> - R.U.C. <xsl:value-of select="//EmiNumDoc" /></h2>
        <p>Guía de remisión <xsl:value-of select="//ID_CE" /> - Fecha: <xsl:value-of select="//FEmision" /></p>
        <p>Destinatario: <xsl:value-of select="//RecRznSoc" /> - Documento: <xsl:value-of select="//RecNumDocu" /></p>
        <p>Inicio del traslado: <xsl:value-of select="//DeFecIniTrasla" /> - Peso bruto: <xsl:value-of select="//DePesoB" /></p>
        <xsl:for-each select="//LINEA"><p><xsl:value-of select="LnCantidad" /> x <xsl:value-of select="LnDescrip" /></p></xsl:for-each>
        <xsl:for-each select="//EXTRA"><p><xsl:value-of select="ExDato" /></p></xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
